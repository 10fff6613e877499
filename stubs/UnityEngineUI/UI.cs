// Stand-in for Unity's UnityEngine.UI (Selectable, Button, Slider, Image, VerticalLayoutGroup): the members the game uses.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// Base of Button and Slider; keeps the enabled ones so that EventSystem.RaycastAll can find them
	public class Selectable : MonoBehaviour
	{
		static List<Selectable> ms_Selectables = new List<Selectable>();
		public static Selectable[] allSelectablesArray { get { return ms_Selectables.ToArray(); } }
		public bool interactable = true;
		protected virtual void OnEnable() { ms_Selectables.Add(this); }
		protected virtual void OnDisable() { ms_Selectables.Remove(this); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A click (tap) on the button: as in Unity, only an active, interactable button fires onClick
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> {}
		public SliderEvent onValueChanged = new SliderEvent();
		float m_fValue;
		public float value
		{
			get { return m_fValue; }
			set { float f = Mathf.Clamp01(value); if (f == m_fValue) return; m_fValue = f; onValueChanged.Invoke(f); }
		}
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		Sprite m_OverrideSprite;
		// The sprite shown: the override one when set, else sprite
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
		public Material material;
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		public float spacing;
	}
}
