// Stand-in for the LanvaZa native web view plug-in: a WebViewObject records its margins, visibility and the URL it loads.
using System.Collections.Generic;
using UnityEngine;

namespace LanvaZa
{
	public class WebViewFactory : MonoBehaviour
	{
		public List<WebViewObject> m_WebViews = new List<WebViewObject>();

		public WebViewObject CreateWebViewObject()
		{
			WebViewObject webView = new WebViewObject(this);
			m_WebViews.Add(webView);
			return webView;
		}
	}

	public class WebViewObject
	{
		WebViewFactory m_Factory;
		public int m_iLeft, m_iTop, m_iRight, m_iBottom;
		public bool m_bVisible;
		public string m_URL;

		public WebViewObject(WebViewFactory factory) { m_Factory = factory; }

		public void SetMargins(int left, int top, int right, int bottom) { m_iLeft = left; m_iTop = top; m_iRight = right; m_iBottom = bottom; }
		public void SetVisibility(bool visibility) { m_bVisible = visibility; }
		public void LoadURL(string url) { m_URL = url; Debug.Log("WebView loads " + url); }
		public void Destroy() { m_bVisible = false; m_Factory.m_WebViews.Remove(this); }
	}
}
