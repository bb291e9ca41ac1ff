/*
 * Contract for opening a named log file, writing messages, then closing it.
 */
namespace ClassLib
{
	public interface IFileLogger
	{
		void Open(string fileName);
		void Log(string message);
		void Close();
	}
}
