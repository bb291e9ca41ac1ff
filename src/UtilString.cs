namespace callerel.Infrastructure.Shared
{
    public static class UtilString
    {
        /// <summary>
        /// Makes text safe inside a single-quoted SQL literal by doubling each single quote.
        /// </summary>
        public static string FixStringLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
