// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces, a UI raycast over the enabled buttons/sliders
// and pointer handlers, and the touch input module's pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler {}
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) {}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		GameObject m_Pressed;	// the object that a touch began over: it gets pointer up and exit when the touch ends

		void OnEnable() { current = this; }

		// The UI drawn by the camera on top: a screen point hits a button/slider or pointer handler whose RectTransform contains it
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Camera cam = Player.s_Behaviours.OfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).LastOrDefault();
			foreach (Component s in Selectable.allSelectablesArray.Concat(Player.s_Behaviours.Where(b => b is IEventSystemHandler && b.isActiveAndEnabled)))
			{
				RectTransform rt = s.transform as RectTransform;
				if (rt != null && cam != null && rt.rect.Contains(rt.InverseTransformPoint(cam.ScreenToWorldPoint(eventData.position))))
					raycastResults.Add(new RaycastResult { gameObject = s.gameObject });
			}
		}

		// As Unity's input module: a touch that begins over a pointer handler sends it enter and down; its end, up and exit
		void Update()
		{
			if (Input.touchCount == 0) return;
			Touch touch = Input.GetTouch(0);
			var data = new PointerEventData(this) { position = touch.position };
			if (touch.phase == TouchPhase.Began)
			{
				var results = new List<RaycastResult>();
				RaycastAll(data, results);
				m_Pressed = results.Select(r => r.gameObject).FirstOrDefault(g => g.GetComponent<IEventSystemHandler>() != null);
				if (m_Pressed == null) return;
				foreach (var h in m_Pressed.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
				foreach (var h in m_Pressed.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			}
			else if (touch.phase == TouchPhase.Ended && m_Pressed != null)
			{
				foreach (var h in m_Pressed.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
				foreach (var h in m_Pressed.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
				m_Pressed = null;
			}
		}
	}
}
