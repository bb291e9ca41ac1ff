/*
 * Reports whether logging is switched on for a given provider name.
 */
namespace ClassLib
{
	public interface ILogAvailabilitiesSettings
	{
		bool IsLogAvailabilityOn(string provider);
	}
}
