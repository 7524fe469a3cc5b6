/*
 * Envelope for backend JSON responses with the payload in Result; LoginPage checks Success and
 * reads Result when it is true or Error.Message when it is false. The __abp key maps to Abp.
 */
using Newtonsoft.Json;

namespace AviatorAutoBet.models
{
    public class ApiResponse<T>
    {
        [JsonProperty("result")]
        public T Result { get; set; }

        [JsonProperty("targetUrl")]
        public object TargetUrl { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("error")]
        public Error Error { get; set; }

        [JsonProperty("unAuthorizedRequest")]
        public bool UnAuthorizedRequest { get; set; }

        [JsonProperty("__abp")]
        public bool Abp { get; set; }
    }
}
