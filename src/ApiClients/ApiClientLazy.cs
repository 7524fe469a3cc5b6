/*
 * Wraps one HttpClient for JSON calls to a single backend URL and turns each response body into T.
 * The constructor reads Form1.AuthToken once and adds it as a bearer header, so the token must
 * already be set when an instance is built. Any failure while sending or parsing yields default(T)
 * and no exception reaches the caller.
 */
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AviatorAutoBet.ApiClients
{
    public class ApiClientLazy<T>
    {
        private Lazy<HttpClient> httpClient;

        public ApiClientLazy(string url)
        {
            httpClient = new Lazy<HttpClient>(() => new HttpClient(GetHttpClientHandler()));
            httpClient.Value.BaseAddress = new Uri(url);
            httpClient.Value.DefaultRequestHeaders.Add("Authorization", "Bearer " + Form1.AuthToken);
        }

        public async Task<T?> SendRequest(HttpMethod httpMethod, object? data = null)
        {
            try
            {
                // The request has no RequestUri, so it goes to the BaseAddress itself; a null data
                // argument is serialized as the JSON text null and still sent as the body.
                var request = new HttpRequestMessage
                {
                    Method = httpMethod,
                    Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"),
                };
                var resp = await httpClient.Value.SendAsync(request);
                return JsonConvert.DeserializeObject<T>(await resp.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                return default(T);
            }
        }

        private static HttpClientHandler GetHttpClientHandler()
        {
            return new HttpClientHandler();
        }

    }
}
