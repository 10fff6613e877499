// Stand-in for Unity's UnityEngine.UI (Selectable, Button, Slider, Image, VerticalLayoutGroup): the members the game uses.
using System.Collections.Generic;
using UnityEngine.Events;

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

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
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
		public Color color = Color.white;
		float m_fFillAmount = 1.0f;
		public float fillAmount { get { return m_fFillAmount; } set { m_fFillAmount = Mathf.Clamp01(value); } }
		Sprite m_OverrideSprite;
		// The sprite shown: the override one when set, else sprite
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
		Material m_Material;
		// As Unity's Graphic: without a material of its own, the image draws with the default UI one
		public Material material { get { return m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); } set { m_Material = value; } }
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		public float spacing;
	}
}
