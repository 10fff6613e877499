/*
 * Lists every achievement and its progress in a scrolling panel. Awake builds one item for each
 * achievement index below ACHIEVEMENT_COUNT, with a separator between neighbours. Each OnEnable
 * after initialisation refreshes the fills, the completion marks and the completed count, and
 * clears the player's new-achievement flag. The scroll content height is set once, on the first
 * Update, from the sizes of its children.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class cAchievementScreen : cScreenInitialiser 
{
	public TextMeshProUGUI m_CountText;
	public RectTransform m_ScrollContent;
    public GameObject m_AchievementItem;
    public GameObject m_SeperatorItem;
    private cAchievementItem[] m_AchievementItems;
    private bool doOnce = false;

	void Awake () 
	{
		// The index i is also used as the achievement enum value, so the enum values are taken to
		// run from 0 up to ACHIEVEMENT_COUNT - 1.
		m_AchievementItems = new cAchievementItem[(int)cSaveDataComponent_Achievements.eAchievements.ACHIEVEMENT_COUNT];
		float f = 0;
		for(int i = 0; i < m_AchievementItems.Length; i++)
        {
			 GameObject NewAchievemntItem = Instantiate(m_AchievementItem);
			 NewAchievemntItem.transform.SetParent(m_ScrollContent);
			 NewAchievemntItem.transform.localScale = new Vector3(1,1,1);
			 RectTransform sizeTrasnform = NewAchievemntItem.GetComponent<RectTransform>();
			 f += sizeTrasnform.sizeDelta.y;
			 m_AchievementItems[i] = NewAchievemntItem.GetComponentInChildren<cAchievementItem>();
             m_AchievementItems[i].SetUp(cMasterManager.GetInstance().m_AchievementManager.GetDetails((cSaveDataComponent_Achievements.eAchievements)i));
             // Separators go only between items, so N achievements give N - 1 separators.
             if(i != m_AchievementItems.Length-1)
			 {
				 GameObject SeperatorItem = Instantiate(m_SeperatorItem);
				 SeperatorItem.transform.SetParent(m_ScrollContent);
			 	 SeperatorItem.transform.localScale = new Vector3(1,1,1);
				 RectTransform rectTransform = SeperatorItem.GetComponent<RectTransform>();
				 f += rectTransform.sizeDelta.y;
				}
		}
	}

    public override void OnEnable()
    {
        if (m_bInitialised)
        {
            cMasterManager.GetInstance().m_AchievementManager.UpdateRankProgress();

            // Draw bars & text
            cSaveDataComponent_Achievements.cSaveDataAchievements data = cSaveDataComponent_Achievements.GetInstance().GetSaveData();
            int  arrayLenght = m_AchievementItems.Length;
            int iCountText = 0;
            for (int i = 0; i < arrayLenght; i++)
            {
                m_AchievementItems[i].SetFillAmount(data.m_AchievementProgressData[i]);
                // A progress value of 1 or more counts as complete; lower values only set the bar.
                if(data.m_AchievementProgressData[i]>=1)
                {
                    m_AchievementItems[i].SetComplete(cMasterManager.GetInstance().m_AchievementManager.GetDetails((cSaveDataComponent_Achievements.eAchievements)i));
                    iCountText++;
                }

            }
            m_CountText.SetText("{0}/{1}",(float)(iCountText), (float)(arrayLenght));

            cSaveDataComponent_Player.GetInstance().GetSaveData()
                        .SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE, false);
        }

        base.OnEnable();
    }

    void Update()
    {
        // doOnce is never reset, so the height is computed once for the life of the component, not
        // on each enable.
        if(!doOnce)
        {
            ReSize();
            doOnce = true;
        }
    }

    private void ReSize()
    {
        float fHeight = 0;
        int childCount = 0;
        // The foreach casts each child to RectTransform, so every child of the content must have
        // one.
        foreach (RectTransform child in m_ScrollContent)
        {
            fHeight +=child.sizeDelta.y;
            childCount ++;
        }
        VerticalLayoutGroup layoutGroup = m_ScrollContent.GetComponent<VerticalLayoutGroup>();
        // Spacing is added once per child. For example, three children 100 high with spacing 10
        // give 300 + 30 = 330.
        fHeight += childCount*layoutGroup.spacing;//MID SPACE 
        m_ScrollContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fHeight );
    }
}
