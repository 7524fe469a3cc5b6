/*
 * Error part of ApiResponse; LoginPage shows Message when Success is false. ValidationErrors is
 * read as one string.
 */
using Newtonsoft.Json;

namespace AviatorAutoBet.models
{
    public class Error
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        [JsonProperty("validationErrors")]
        public string ValidationErrors { get; set; }
    }
}
