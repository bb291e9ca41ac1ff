/*
 * Object carrying an XML version number, handed a versioner after deserialization.
 */
namespace ClassLib
{
	public interface IXmlVersioned
	{
		int XmlVersion
		{
			get;
			set;
		}

		void AfterDeserialze(IXmlVersioner versioner);
	}
}
