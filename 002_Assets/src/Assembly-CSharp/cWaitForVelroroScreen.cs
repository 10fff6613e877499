/*
 * Waits behind a please-wait popup for a billboard. Each enable after the first clears the waiting
 * flag and requests a new online check. While internet seems available, Update records and
 * prepares the billboard once; otherwise it swaps to the offline popup. When the billboard
 * appears, the handler hides the popup and starts the title screen.
 */
using UnityEngine;

public class cWaitForVelroroScreen : cScreenInitialiser 
{
    private bool m_WaitingForVelroro = false;

    private void Awake()
    {
        UpsightManager.onBillboardAppearEvent += BillboardShowing;
    }

    public override void OnEnable()
    {
        if (m_bInitialised == true)
        {
            m_WaitingForVelroro = false;
            cMasterManager.GetInstance().m_OnlineChecker.RequestNewCheck();
        }
        base.OnEnable();
    }

    void Update()
    {
        bool isInternetAvailable = cMasterManager.GetInstance().m_OnlineChecker.isInternetPossiblyAvailable();

        if (isInternetAvailable == true)
        {
            if (m_WaitingForVelroro == false)
            {
                Upsight.recordMilestoneEvent("more_nick_click");
                Upsight.prepareBillboard("more_nick_click");
                m_WaitingForVelroro = true;
            }
        }
        else
        {
            // This runs every frame while offline, so both calls repeat until the screen is
            // hidden.
            cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.PLEASE_WAIT_POPUP);
            cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.INTERNET_OFFLINE_POPUP);
        }
    }

    private void BillboardShowing(string scope)
    {
        // Events that arrive while this screen is inactive, or that carry any scope other than the
        // one prepared in Update, are ignored.
        if(gameObject.activeInHierarchy)
        {
            if(scope == "more_nick_click")
            {
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.PLEASE_WAIT_POPUP);
                cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN, true);
            }
        }
    }
}
