/*
 * Shows an achievement as locked on SetUp (locked description, marker hidden), and SetComplete
 * then switches it to the unlocked description with a full bar and the marker shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// One achievement in the achievements list (and in the unlock popup): title, description, icon, progress bar.
public class cAchievementItem : MonoBehaviour
{
	public TextMeshProUGUI m_TitleText;
	public TextMeshProUGUI m_DescriptionText;
	public Image m_Icon;
	public RectTransform m_ProgressBar;
	public float m_ProgressBarMaxWidth;
	public GameObject m_CompleteMarker;

	public void SetUp(cAchievementDetails details)
	{
		m_TitleText.text = details.m_Title;
		m_DescriptionText.text = details.m_LockedDescription;
		m_Icon.sprite = details.m_AchievementIcon;
		m_CompleteMarker.SetActive(false);
	}

	public void SetFillAmount(float fProgress)
	{
		Vector2 size = m_ProgressBar.sizeDelta;
		// Progress is clamped to 0-1, so with a max width of 200, a progress of 0.5 gives 100 and
		// 1.5 gives 200; the bar's height is kept.
		size.x = Mathf.Clamp01(fProgress) * m_ProgressBarMaxWidth;
		m_ProgressBar.sizeDelta = size;
	}

	public void SetComplete(cAchievementDetails details)
	{
		m_DescriptionText.text = details.m_UnlockedDescription;
		SetFillAmount(1f);
		m_CompleteMarker.SetActive(true);
	}
}
