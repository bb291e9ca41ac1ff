/*
 * Preferences object that can persist itself through a single Write call.
 */
namespace ClassLib
{
	public interface IUserPreferences
	{
		void Write();
	}
}
