/*
 * Result payload of the client-domain lookup in LoginPage, which keeps BackendUrl, with trailing
 * slashes removed, as the address for later API calls.
 */
using Newtonsoft.Json;

namespace AviatorAutoBet.models
{
    public class Client
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("backendUrl")]
        public string BackendUrl { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("applicationId")]
        public int ApplicationId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
