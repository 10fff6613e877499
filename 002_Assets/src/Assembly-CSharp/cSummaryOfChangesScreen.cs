/*
 * Shows a changes page in a native web view over this screen. Each enable after the first asks the
 * attached PageUpdater to refresh the page and records this instance as the active screen.
 * OnPageUpdated then builds the view. The static CloseActiveView destroys the view of whichever
 * instance was enabled last.
 */
using UnityEngine;
using System.IO;
using LanvaZa;

public class cSummaryOfChangesScreen : cScreenInitialiser
{
    static cSummaryOfChangesScreen ms_ActiveScreen = null;

    private WebViewFactory      m_WebViewFactory;
    private WebViewObject       m_WebViewObject;
    private string              m_FileName = "changes.htm";

    private void Awake()
    {
        m_WebViewFactory = cMasterManager.GetInstance().m_UpsightInitObject.gameObject.GetComponent<WebViewFactory>();
    }

    public override void OnEnable()
    {  
        if (m_bInitialised == true)
        {
            PageUpdater updatablePage = this.GetComponent<PageUpdater>();
            updatablePage.UpdatePage();

            ms_ActiveScreen = this;
        }
        base.OnEnable();
    }

    public void initWebView(string pagePath)
    {
        // The null check on the view stops repeated page updates from stacking several views;
        // closeWebView clears it so the next update can build a fresh one.
        if (m_WebViewFactory != null && m_WebViewObject == null)
        {
            int screenWidth, screenHeight;
            cNativeScreenResolution.get(out screenWidth, out screenHeight);

            m_WebViewObject = m_WebViewFactory.CreateWebViewObject();
            // Margins are fractions of the native resolution: at 1920x1080 they come to 259, 194,
            // 259 and 91 pixels.
            m_WebViewObject.SetMargins((int)(screenWidth * 0.135f), 
                                       (int)(screenHeight * 0.18f), 
                                       (int)(screenWidth * 0.135f), 
                                       (int)(screenHeight * 0.085f));
            m_WebViewObject.SetVisibility(true);
            // The downloaded copy in persistent data takes priority over the bundled
            // streaming-assets copy.
            if (File.Exists(pagePath))
            {
                m_WebViewObject.LoadURL("file://" + pagePath);
            }
            else
            {
                m_WebViewObject.LoadURL(Application.streamingAssetsPath + "/changes.htm");
            }           
        }
    }

    /// <summary>
    /// The success flag is not read here, so a failed update still loads whichever copy exists.
    /// </summary>
    public void OnPageUpdated(bool success)
    {
        initWebView(Application.persistentDataPath + "/" + m_FileName);
    }

    public static void CloseActiveView()
    {
        if (ms_ActiveScreen != null)
        {
            ms_ActiveScreen.closeWebView();        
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
