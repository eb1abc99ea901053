// A stand-in for the maker's framework (Sytazo.Net.WebServices): posts JSON requests with HttpClient.
using Newtonsoft.Json;
using Sytazo.IO;
using Sytazo.Net.Http;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;

namespace Sytazo.Net.WebServices
{
    public class ApiMonitorSettings
    {
        public bool Enable { get; set; }
    }

    public class WebServiceSettings
    {
        public ApiMonitorSettings ApiMonitorSetting { get; set; }
    }

    public class WebService
    {
        private readonly HttpClient _client = new HttpClient();
        private readonly List<BasicHttpRequestFilter> _filters = new List<BasicHttpRequestFilter>();

        public WebService(WebServiceSettings settings)
        {
        }

        public string Host { get; set; }

        public void AddRequestFilter(BasicHttpRequestFilter filter)
        {
            _filters.Add(filter);
        }

        public async Task<TResponse> PostAsync<TResponse>(JsonRequest request) where TResponse : JsonResponse, new()
        {
            try
            {
                _filters.ForEach(filter => filter.Apply(request));
                var content = new ByteArrayContent(request.GetRequestData());
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var path = request.GetType().GetCustomAttribute<RequestAttribute>()?.Path;
                var message = new HttpRequestMessage(HttpMethod.Post, Host + path) { Content = content };
                foreach (var header in request.HeaderCollection)
                {
                    message.Headers.Add(header.Key, header.Value);
                }

                using (var response = await _client.SendAsync(message))
                {
                    return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync()) ?? new TResponse();
                }
            }
            catch (Exception e)
            {
                Log.Error(string.Format("[PostAsync]Exception:{0}", e));
                return new TResponse();
            }
        }
    }
}
