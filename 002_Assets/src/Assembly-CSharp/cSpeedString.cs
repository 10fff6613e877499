using System.Text;

// A reusable string builder for texts rebuilt often (timers, prices): Clear, Append..., then string_base.
// A struct, so that a field that was never given one (cResultsScreen's timer) still works.
public struct cSpeedString
{
	StringBuilder m_Builder;

	public cSpeedString(int iCapacity)
	{
		m_Builder = new StringBuilder(iCapacity);
	}

	StringBuilder Builder
	{
		get { return m_Builder ?? (m_Builder = new StringBuilder()); }
	}

	public string string_base
	{
		get { return Builder.ToString(); }
	}

	public void Clear()
	{
		Builder.Length = 0;
	}

	public void Append(string sText)
	{
		Builder.Append(sText);
	}

	public void Append(int iValue)
	{
		Builder.Append(iValue);
	}
}
