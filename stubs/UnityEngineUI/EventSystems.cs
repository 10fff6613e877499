// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces and a UI raycast over the enabled buttons/sliders.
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

		void OnEnable() { current = this; }

		// Screen-space camera UI: a screen point, through the camera drawn last (the UI's), hits a button/slider whose RectTransform contains it
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Vector3 point = Camera.allCameras.OrderBy(c => c.depth).Last().ScreenToWorldPoint(eventData.position);
			foreach (Selectable s in Selectable.allSelectablesArray)
			{
				RectTransform rt = s.transform as RectTransform;
				if (rt != null && rt.rect.Contains(rt.InverseTransformPoint(point)))
					raycastResults.Add(new RaycastResult { gameObject = s.gameObject });
			}
		}
	}
}
