namespace FaceScanAPP.Core
{
    public static class Helper
    {
        /// <summary>
        /// The text with all but the first keepHead and last keepTail characters replaced by '*';
        /// "" for null, and short texts unchanged.
        /// </summary>
        public static string GetStringWithMosaic(string s, int keepHead, int keepTail)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            if (s.Length <= keepHead + keepTail) return s;
            return s.Substring(0, keepHead) + new string('*', s.Length - keepHead - keepTail) + s.Substring(s.Length - keepTail);
        }
    }
}
