using rCloud.Services;

namespace rCloud.Common
{
    /// <summary>
    /// Query-string helpers for the app-to-app links, over System.Web.HttpUtility.
    /// </summary>
    public static class HttpUtility
    {
        /// <summary>
        /// Splits "?a=1&amp;b=2" into names and values. Values stay encoded: the callers decode
        /// them with UrlDecode.
        /// </summary>
        public static NameValueCollection ParseQueryString(string query)
        {
            var result = new NameValueCollection();
            foreach (string pair in (query ?? "").TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                int split = pair.IndexOf('=');
                string name = split < 0 ? pair : pair.Substring(0, split);
                result[name] = split < 0 ? "" : pair.Substring(split + 1);
            }
            return result;
        }

        public static string UrlDecode(string value)
        {
            return System.Web.HttpUtility.UrlDecode(value);
        }

        public static string UrlEncode(string value)
        {
            return System.Web.HttpUtility.UrlEncode(value);
        }
    }
}
