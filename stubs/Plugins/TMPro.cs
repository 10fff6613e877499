// Stand-in for TextMesh Pro's TextMeshProUGUI: keeps the text set on it (so the host can print what a page shows).
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		const float kfCharWidth = 18.0f;	// no font here: half an em of TMP's default 36pt size per character
		string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public float renderedWidth { get { return m_Text.Length * kfCharWidth; } }

		// renderedWidth is measured on demand, so there is no mesh to rebuild
		public void ForceMeshUpdate() {}

		// As TMP: "{i}" takes args[i] with no decimals, "{i:d}" with d decimals
		public void SetText(string text, params float[] args)
		{
			this.text = Regex.Replace(text, @"\{(\d)(?::(\d))?\}", m =>
			{
				int i = m.Groups[1].Value[0] - '0';
				return i < args.Length ? args[i].ToString("F" + (m.Groups[2].Success ? m.Groups[2].Value : "0"), CultureInfo.InvariantCulture) : m.Value;
			});
		}
	}
}
