using System.Globalization;
using System.Xml;

namespace ElneRex.RemoteData
{
	// One remote data document, read by node names
	public class cRemoteData
	{
		private readonly XmlDocument m_Document = new XmlDocument();

		public cRemoteData(string sXml)
		{
			m_Document.LoadXml(sXml);
		}

		// The child named sName of parent (of the document when parent is null), or null
		public XmlNode GetNodeFromXML(string sName, XmlNode parent)
		{
			return (parent ?? m_Document).SelectSingleNode(sName);
		}

		public float GetFloatFromXml(string sName, XmlNode parent, float fDefault)
		{
			XmlNode node = GetNodeFromXML(sName, parent);
			float fValue;
			return node != null && float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) ? fValue : fDefault;
		}

		public int GetIntFromXml(string sName, XmlNode parent, int nDefault)
		{
			XmlNode node = GetNodeFromXML(sName, parent);
			int nValue;
			return node != null && int.TryParse(node.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue) ? nValue : nDefault;
		}
	}
}
