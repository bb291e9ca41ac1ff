using System;
using System.Text;

namespace callerel.Infrastructure.Shared
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// The type, message and stack trace of the exception and of each inner exception in turn.
        /// </summary>
        public static string GetAllExceptionDetails(Exception e)
        {
            StringBuilder details = new StringBuilder();
            for (Exception ex = e; ex != null; ex = ex.InnerException)
            {
                details.AppendLine(ex.GetType().FullName + ": " + ex.Message);
                details.AppendLine(ex.StackTrace);
            }
            return details.ToString();
        }
    }
}
