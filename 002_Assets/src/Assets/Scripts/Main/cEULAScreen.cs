/*
 * Shows the end-user licence page that matches the device locale in a native web view laid over
 * this screen. Awake picks a remote address and a page name from the locale, gives both to the
 * sibling PageUpdater and keeps the name for the local copy. Each enable after initialisation asks
 * the PageUpdater to refresh the page and records this screen in a static slot. OnPageUpdated then
 * opens the web view on the persisted copy, or on the bundled page when no copy exists. The static
 * CloseActiveView tears down the view of the screen that was recorded last.
 */
using UnityEngine;
using System.IO;
using LanvaZa;

public class cEULAScreen : cScreenInitialiser
{
    /// <summary>
    /// Found on the game object that m_UpsightInitObject points at; while it is null, initWebView
    /// does nothing.
    /// </summary>
    private WebViewFactory   m_WebViewFactory;
    private WebViewObject    m_WebViewObject;
    /// <summary>
    /// Kept when no locale branch below matches, e.g. "en-US" or "zh-CN", so those locales look for
    /// this name in persistent storage.
    /// </summary>
    private string          m_FileName = "eula.htm";

    // The destroy method seems to be creating a high GPU load - it only needs to be done once a record
    private static cEULAScreen  ms_ActiveScreen = null;

    void Awake()
    {
        m_WebViewFactory = cMasterManager.GetInstance().m_UpsightInitObject.gameObject.GetComponent<WebViewFactory>();

        PageUpdater pageUpdater = base.GetComponent<PageUpdater>();

	    string sLocale = ElneRex.RalsaTro.GetInstance().GetCurrentLocale();

        // Only the exact "en-AU" string matches here; every other English locale falls through to
        // the default name.
        if( sLocale == "en-AU")
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/au";
            m_FileName = pageUpdater.pageName = "au_EULA.html";
        }
        else if( sLocale.IndexOf("pt") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/pt_br";
            m_FileName = pageUpdater.pageName = "pt_BR_EULA.html";
        }
        else if( sLocale.IndexOf("da") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/dk";
            m_FileName = pageUpdater.pageName = "dk_EULA.html";
        }
        else if( sLocale.IndexOf("fr") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/fr";
            m_FileName = pageUpdater.pageName = "fr_EULA.html";
        }
        else if( sLocale.IndexOf("de") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/de";
            m_FileName = pageUpdater.pageName = "de_EULA.html";
        }
        else if( sLocale.IndexOf("hu") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/hu";
            m_FileName = pageUpdater.pageName = "hu_EULA.html";
        }
        else if( sLocale.IndexOf("it") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/it";
            m_FileName = pageUpdater.pageName = "it_EULA.html";
        }
        else if( sLocale.IndexOf("ja") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/jp";
            m_FileName = pageUpdater.pageName = "jp_EULA.html";
        }
        else if( sLocale.IndexOf("es") == 0)
        {
            // Only the exact "es-ES" gets this page; any other Spanish locale, e.g. "es-MX" or
            // "es-AR", takes the else branch.
            if( sLocale == "es-ES")
            {
                pageUpdater.remoteURL = "https://eula-docs.example/docs/es_ES";
                m_FileName = pageUpdater.pageName = "es_EULA.html";
            }
            else
            {
                pageUpdater.remoteURL = "https://eula-docs.example/docs/la";
                m_FileName = pageUpdater.pageName = "es_MX_EULA.html";        
            }
        }
        else if( sLocale.IndexOf("nl") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/nl";
            m_FileName = pageUpdater.pageName = "nl_EULA.html";
        }
        else if( sLocale.IndexOf("no") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/no";
            m_FileName = pageUpdater.pageName = "no_EULA.html";
        }
        else if( sLocale.IndexOf("pl") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/pl";
            m_FileName = pageUpdater.pageName = "pl_EULA.html";
        }
        else if( sLocale.IndexOf("ru") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/ru";
            m_FileName = pageUpdater.pageName = "ru_EULA.html";
        }
        else if( sLocale.IndexOf("ko") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/ko";
            m_FileName = pageUpdater.pageName = "ko_EULA.html";
        }
        else if( sLocale.IndexOf("sv") == 0)
        {
            pageUpdater.remoteURL = "https://eula-docs.example/docs/sv";
            m_FileName = pageUpdater.pageName = "sv_EULA.html";
        }

    }
    public override void OnEnable()
    {
        // Before the base class has initialised, neither the refresh nor the registration happens,
        // so CloseActiveView cannot reach this screen yet.
        if( m_bInitialised ) 
        {
            PageUpdater pageUpdater = base.GetComponent<PageUpdater>();
            pageUpdater.UpdatePage();

            // Each enabled screen overwrites the slot, so CloseActiveView only ever closes the
            // most recently enabled one.
            ms_ActiveScreen = this;
        }

        base.OnEnable();
    }

    /// <summary>
    /// Builds the web view at most once. While m_WebViewObject is set, later calls do nothing, so
    /// repeated page updates never stack views; closeWebView clears it and lets the next call build
    /// a fresh one.
    /// </summary>
    public void initWebView( string pagePath) 
    {
        if(m_WebViewFactory!=null)
        {
            if (m_WebViewObject == null )
            {
                int width=0;
                int height=0;
                cNativeScreenResolution.get(out width, out height);
                m_WebViewObject = m_WebViewFactory.CreateWebViewObject();
                // Side margins are 13.5% of the width, the upper margin is 18% of the height and
                // the lower one is 8.5%, all truncated by the int cast. On a 1080x1920 screen that
                // gives 145, 345, 145 and 163 pixels.
                m_WebViewObject.SetMargins((int)(width * 0.135f), (int)(height * 0.18f), (int)(width * 0.135f), (int)(height * 0.085f));
                m_WebViewObject.SetVisibility(true);

                if( File.Exists( pagePath))
                {
                    // The .htm file has been updated
                    m_WebViewObject.LoadURL("file://"+pagePath); 
                }
                else
                {
                    // We have not found a pre-loaded replacement file downloaded
                    m_WebViewObject.LoadURL(Application.streamingAssetsPath+"/eula.htm");
                }


            }
        }
    }

    public void OnPageUpdated(bool success)
    {
        // The success flag is not read. The File.Exists check in initWebView alone decides between
        // the persisted page and the bundled one.
        initWebView( Application.persistentDataPath + "/" + m_FileName);
    }

    /// <summary>
    /// Callable without a screen instance. The slot is cleared even when it was already empty.
    /// </summary>
    public static void  CloseActiveView()
    {
        if (ms_ActiveScreen != null)
        {
            ms_ActiveScreen.closeWebView();
        }

        ms_ActiveScreen = null;
    }

    public void closeWebView()
    {
        if( m_WebViewObject!=null)
        {
            m_WebViewObject.Destroy();
        }
        // Clearing the reference is what allows initWebView to create a new view later.
        m_WebViewObject = null;
    }
}
