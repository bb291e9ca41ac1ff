/*
 * Holds a boolean flag that subclasses raise through SetDirtyFlag; XmlIgnore keeps it out of XML
 * serialization.
 */
using System.Xml.Serialization;

public class DirtyFlag
{
	public DirtyFlag()
	{
	}

	[XmlIgnore]
	public bool Dirty
	{
		get
		{ 
			return m_dirty;
		} 
		set{ m_dirty = value; }
	}

	protected void SetDirtyFlag()
	{
		m_dirty = true;
	}
	private bool m_dirty;
}
