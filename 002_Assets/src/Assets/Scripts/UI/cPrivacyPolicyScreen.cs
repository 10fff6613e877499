/*
 * Shows a privacy policy page chosen by locale in a native web view. Awake sets the PageUpdater's
 * remote source and page name from the locale, and OnEnable asks it to refresh the page and
 * records this screen as the active one. OnPageUpdated then opens the web view on the copy in
 * persistent data if that file exists, and on the bundled default in streaming assets if not.
 * CloseActiveView lets other code close whichever screen is active.
 */
using UnityEngine;
using LanvaZa;
using UnityEngine.SocialPlatforms;

public class cPrivacyPolicyScreen : cScreenInitialiser 
{
	private WebViewFactory m_WebViewFactory;
	private WebViewObject m_WebViewObject;
	/// <summary>
	/// Default page name; the streaming-assets fallback always loads this file, whatever the
	/// locale.
	/// </summary>
	private const string FILENAME = "pp.htm";

	private string m_FileName = FILENAME;

	void Awake()
	{
		m_WebViewFactory = cMasterManager.GetInstance().m_UpsightInitObject.gameObject.GetComponent<WebViewFactory>();

		PageUpdater pageUpdater = GetComponent<PageUpdater>();

		string locale = ElneRex.RalsaTro.GetInstance().GetCurrentLocale();

		// en-AU is an exact match and the other languages match on a leading prefix, first match
		// wins. A locale matching none keeps the PageUpdater's own settings and the default file
		// name.
		if (locale == "en-AU")
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/au";
			m_FileName = pageUpdater.pageName = "au_PP.html";
		}
		else if (locale.IndexOf("pt") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/pt_br";
			m_FileName = pageUpdater.pageName = "pt_BR_PP.html";
		}
		else if (locale.IndexOf("da") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/dk";
			m_FileName = pageUpdater.pageName = "dk_PP.html";
		}
		else if (locale.IndexOf("fr") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/fr";
			m_FileName = pageUpdater.pageName = "fr_PP.html";
		}
		else if (locale.IndexOf("de") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/de";
			m_FileName = pageUpdater.pageName = "de_PP.html";
		}
		else if (locale.IndexOf("hu") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/hu";
			m_FileName = pageUpdater.pageName = "hu_PP.html";
		}
		else if (locale.IndexOf("it") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/it";
			m_FileName = pageUpdater.pageName = "it_PP.html";
		}
		else if (locale.IndexOf("ja") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/jp";
			m_FileName = pageUpdater.pageName = "jp_PP.html";
		}
		else if (locale.IndexOf("es") == 0)
		{
			// Every Spanish locale except exactly es-ES gets the Latin American page.
			if (locale != "es-ES")
			{
				pageUpdater.remoteURL = "https://policy-docs.example/docs/la";
				m_FileName = pageUpdater.pageName = "es_MX_PP.html";
			}
			else
			{
				pageUpdater.remoteURL = "https://policy-docs.example/docs/es_ES";
				m_FileName = pageUpdater.pageName = "es_PP.html";
			}
		}
		else if (locale.IndexOf("nl") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/nl";
			m_FileName = pageUpdater.pageName = "nl_PP.html";
		}
		else if (locale.IndexOf("no") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/no";
			m_FileName = pageUpdater.pageName = "no_PP.html";
		}
		else if (locale.IndexOf("pl") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/pl";
			m_FileName = pageUpdater.pageName = "pl_PP.html";
		}
		else if (locale.IndexOf("ru") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/ru";
			m_FileName = pageUpdater.pageName = "ru_PP.html";
		}
		else if (locale.IndexOf("ko") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/ko";
			m_FileName = pageUpdater.pageName = "ko_PP.html";
		}
		else if (locale.IndexOf("sv") == 0)
		{
			pageUpdater.remoteURL = "https://policy-docs.example/docs/sv";
			m_FileName = pageUpdater.pageName = "sv_PP.html";
		}
	}

	/// <summary>
	/// Tracks a single screen, the one most recently enabled after initialisation.
	/// </summary>
	static cPrivacyPolicyScreen ms_ActiveScreen = null;

	public override void OnEnable()
	{
		if(m_bInitialised)
		{
			PageUpdater pageUpdater = GetComponent<PageUpdater>();
			pageUpdater.UpdatePage();

			ms_ActiveScreen = this;
		}
		base.OnEnable();
	}

	public void initWebView(string pagePath)
	{
		// A web view is created only if the factory was found and none is already open; later
		// calls do nothing until closeWebView clears m_WebViewObject.
		if(m_WebViewFactory != null && m_WebViewObject == null)
		{
			int width, height;
			cNativeScreenResolution.get(out width, out height);

			m_WebViewObject = m_WebViewFactory.CreateWebViewObject();
			// Margins are fractions of the native resolution, truncated to int: on 1080×1920 they
			// are 145 px on both horizontal sides, 345 px and 163 px on the other two.
			m_WebViewObject.SetMargins((int)(width * 0.135f), (int)(height * 0.18f), (int)(width * 0.135f), (int)(height * 0.085f));
			m_WebViewObject.SetVisibility(true);

			if(System.IO.File.Exists(pagePath))
			{
				m_WebViewObject.LoadURL( "file://" + pagePath );
			}
			else
			{					
				m_WebViewObject.LoadURL(Application.streamingAssetsPath + "/" + FILENAME );
			}
		}
	}

	public void OnPageUpdated(bool success)
	{
		// The success flag is not used; the file existence check in initWebView decides between
		// the updated copy and the bundled default.
		initWebView(Application.persistentDataPath	+ "/" + m_FileName );
	}

	public static void CloseActiveView()
	{
		if (ms_ActiveScreen != null)
		{
			ms_ActiveScreen.closeWebView();
		}
		// Cleared even when nothing was active, so a second call does nothing.
		ms_ActiveScreen = null;
	}

	public void closeWebView ()
	{
		if(m_WebViewObject != null)
		{
			m_WebViewObject.Destroy();
		}

		m_WebViewObject = null;
	}
}
