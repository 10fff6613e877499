/*
 * Holds the barista's sign and speech bubble objects for other code.
 */
using UnityEngine;

public class cBarista : MonoBehaviour
{
    public GameObject m_Sign;
    public GameObject m_SpeechBubble;
}
