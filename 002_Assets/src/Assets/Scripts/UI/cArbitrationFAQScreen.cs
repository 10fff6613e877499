/*
 * Shows an FAQ page in a native web view laid over the screen. Once initialised, OnEnable asks the
 * attached PageUpdater to update the page and records this screen as the active one. OnPageUpdated
 * then opens the view, preferring the copy in persistent data and falling back to the one in
 * streaming assets. The static CloseActiveView lets other code destroy the view of whichever
 * screen was enabled last.
 */
using UnityEngine;
using System.IO;

public class cArbitrationFAQScreen : cScreenInitialiser
{
    LanvaZa.WebViewFactory m_WebViewFactory = null;
    LanvaZa.WebViewObject m_WebViewObject = null;
    string m_FileName = "arbitration-faq.htm";

    static cArbitrationFAQScreen ms_ActiveScreen = null;

    void Awake()
    {
		m_WebViewFactory = cMasterManager.GetInstance().m_UpsightInitObject.gameObject.GetComponent<LanvaZa.WebViewFactory>();
    }

    public override void OnEnable()
    {
        if (m_bInitialised)
        {
            PageUpdater PageUpdate = GetComponent<PageUpdater>(); 
            PageUpdate.UpdatePage();
            ms_ActiveScreen = this;
        }

        base.OnEnable ();
    }

    public void initWebView(string pagePath)
    {
		
        // A view is created only when none exists, so repeated calls keep the first view until
        // closeWebView clears it.
        if (m_WebViewFactory != null && m_WebViewObject == null)
        {
			int screenSizeWidth;
			int screenSizeHeight;
			cNativeScreenResolution.get(out screenSizeWidth, out screenSizeHeight);
            m_WebViewObject = m_WebViewFactory.CreateWebViewObject();
            // The margins are fractions of the native screen size. For example, 1080 by 1920 gives
            // 145, 345, 145 and 163 after truncation.
            m_WebViewObject.SetMargins((int)(screenSizeWidth * 0.135f),
                                       (int)(screenSizeHeight * 0.18f),
                                       (int)(screenSizeWidth * 0.135f),
                                       (int)(screenSizeHeight * 0.085f));
            m_WebViewObject.SetVisibility(true);
            if (File.Exists(pagePath))
            {
                m_WebViewObject.LoadURL("file://" + pagePath);
            }
            else
            {
                m_WebViewObject.LoadURL(Application.streamingAssetsPath + "/" + m_FileName);
            }

        }
    }

    public void OnPageUpdated(bool success)
    {
        initWebView(Application.persistentDataPath + "/" + m_FileName);
    }

    public static void CloseActiveView()
    {
        if (ms_ActiveScreen != null)
        {
            ms_ActiveScreen.closeWebView ();
        }
        ms_ActiveScreen = null;
    }

    public void closeWebView()
    {
        if (m_WebViewObject != null)
        {
            m_WebViewObject.Destroy();
        }
        m_WebViewObject = null;
    }
}
