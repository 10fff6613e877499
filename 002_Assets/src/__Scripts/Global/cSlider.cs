using UnityEngine;
using UnityEngine.UI;

// Handles sliders in a generic way. Usually, gets assigned to the slider GameObject
public class cSlider : MonoBehaviour
{
    // All the possible sliders we can have
    public enum eSlider
    {
        NOT_SET,
        GRAPHICS_QUALITY,

        // End marker
        COUNT
    }

    // Which slider this is
    public eSlider m_Slider = eSlider.NOT_SET;

    // Whether this slider should be globally accessed or not. This allows us to reference it from anywhere,
    // it's useful for dynamically created stuff that changes based on the game state (e.g a back button)
    public bool m_bAccessSliderGlobally = false;

    // Reference to the slider component
    [HideInInspector] public Slider m_SliderComponent;

    // Setup
    void Awake()
    {
        // Cache slider
        m_SliderComponent = GetComponent<Slider>();

        // Listen to events
        m_SliderComponent.onValueChanged.AddListener(SliderValueChanged);
    }

    // Gets called when the slider is pressed, value is 0-1
    private void SliderValueChanged(float value)
    {
        // Check which type of slider we are
        switch (m_Slider)
        {
            case eSlider.NOT_SET:
                Debug.LogError("Slider not set! " + gameObject.name);
                break;

            case eSlider.GRAPHICS_QUALITY:
                Debug.Log("Slider " + m_Slider + " value: " + m_SliderComponent.value);
                break;
        }
    }

    // Enables/disables slider interaction via Unity UI
    public void SetInteractable(bool bInteractable)
    {
        // Avoid any race conditions in which we call this before setting anything up
        if (m_SliderComponent == null)
        {
            m_SliderComponent = GetComponent<Slider>();
        }

        m_SliderComponent.interactable = bInteractable;
    }
}
