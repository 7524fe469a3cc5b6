/*
 * Access token record with its encrypted form, its lifetime in seconds and a numeric user id,
 * mapped from camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace AviatorAutoBet.models
{
    public class Token
    {
        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("encryptedAccessToken")]
        public string EncryptedAccessToken { get; set; }

        [JsonProperty("expireInSeconds")]
        public int ExpireInSeconds { get; set; }

        [JsonProperty("userId")]
        public int UserId { get; set; }
    }
}
