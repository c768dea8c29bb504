using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace rCloudServiceClient.Utils
{
    public static class JWTHelpers
    {
        /// <summary>
        /// Reads the expiry ("exp", seconds since 1970 UTC) from the payload of a JWT authentication
        /// token and returns it in local time.
        /// </summary>
        public static DateTime GetExpirationDateFromZUMOToken(string token)
        {
            string payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return DateTimeOffset.FromUnixTimeSeconds(claims.Value<long>("exp")).LocalDateTime;
        }
    }
}
