/*
 * Receives an object after it has been deserialized, to adjust it afterwards.
 */
namespace ClassLib
{
	public interface IXmlVersioner
	{
		void AfterDeserialize(object deserializedObject);
	}

}
