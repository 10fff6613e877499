// Stand-in for TextMesh Pro's TextMeshProUGUI: keeps the text set on it (so the host can print what a page shows).
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		string m_Text = string.Empty;
		public Color color = Color.white;
		public float fontSize = 36.0f;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		// No font here: each character is taken as half an em wide
		public float renderedWidth { get { return m_Text.Length * fontSize * 0.5f; } }

		// renderedWidth is measured on demand, so there is no mesh to rebuild
		public void ForceMeshUpdate() {}

		// As TMP: "{i}" takes args[i] with no decimals, "{i:d}" with d decimals
		public void SetText(string text, params float[] args)
		{
			this.text = text == null ? "" : Regex.Replace(text, @"\{(\d)(?::(\d))?\}", m =>
			{
				int i = m.Groups[1].Value[0] - '0';
				return i < args.Length ? args[i].ToString("F" + (m.Groups[2].Success ? m.Groups[2].Value : "0"), CultureInfo.InvariantCulture) : m.Value;
			});
		}
	}
}
