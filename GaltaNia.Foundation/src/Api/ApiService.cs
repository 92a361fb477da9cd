/*
 * Sends typed requests to the configured server and uploads files to it, building a fresh
 * HttpClient with the current auth token on every call. ExecuteAsync picks the Authorization
 * value, lets the request adjust the client, then posts a JSON body or issues a GET. It
 * deserializes the reply into T and reports failures through MessagingCenter or Trace instead of
 * throwing them.
 */
using GaltaNia.Identity;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Api
{
    public sealed class ApiService : IApiService
    {
        private const string UploadPath = "Storage/SaveMobile";
        private const string UploadDbPath = "Storage/SaveSqlLiteDb";
        /// <summary>
        /// Resolved once from Registry in the static constructor, so the authentication service
        /// must be registered before ApiService is first used.
        /// </summary>
        private static readonly IAuthenticationService AuthenticationService;

        private HttpClient RestClient = new HttpClient();

        static ApiService()
        {
            AuthenticationService = Registry.Get<IAuthenticationService>();
        }

        public async Task<T> ExecuteAsync<T>(RestRequest request)
        {
            try
            {
                RestClient = new HttpClient();
                RestClient.DefaultRequestHeaders.Clear();
                RestClient.Timeout = TimeSpan.FromSeconds(30);

                var uri = new Uri(AppSettings.ServerUrl + request.Resource);
                // A command request may carry its own key, and a blank or whitespace key falls
                // back to the user token. Either value is sent as-is, with no scheme prefix.
                if (request is CommandRequest commandRequest)
                {
                    var auth = commandRequest.ApiKey;
                    if (string.IsNullOrWhiteSpace(auth))
                    {
                        auth = AuthenticationService.GetToken();
                    }
                    RestClient.DefaultRequestHeaders.Add("Authorization", auth);
                }
                else
                {
                    RestClient.DefaultRequestHeaders.Add("Authorization", AuthenticationService.GetToken());
                }

                // Runs after the Authorization header is set, so an override of Prepare can add or
                // replace client headers.
                request.Prepare(RestClient);

                HttpResponseMessage response;
                // Only Post sends a body; every other Method value, including Patch and Delete, is
                // sent with GetAsync.
                if (request.Method == Method.Post)
                {
                    var body = string.Empty;
                    if (request is CommandRequest)
                    {
                        body = JsonSerializer.SerializeObjectSafe(request);
                    }
                    else
                    {
                        // Non-command requests are serialized twice: the request's JSON becomes
                        // the string Data, and that envelope is serialized again, giving a body
                        // like {"Data":"{\"Id\":5}"}. Resource and Method are JsonIgnore, so
                        // neither appears in the body.
                        body = JsonSerializer.SerializeObjectSafe(new RequestData { Data = JsonSerializer.SerializeObjectSafe(request) });
                        // Removes every occurrence of the text +05:00, wherever it appears in the
                        // body.
                        if (body.Contains("+05:00"))
                        {
                            body = body.Replace("+05:00", "");
                        }
                    }
                    var content = new StringContent(body, Encoding.UTF8, "application/json");
                    response = await RestClient.PostAsync(uri, content);
                }
                else
                {
                    response = await RestClient.GetAsync(uri);
                }

                var responseText = await response.Content.ReadAsStringAsync();
                // A reply containing this phrase triggers a logout message whatever its status
                // code, and processing still continues.
                if (responseText.Contains("User not authorized"))
                {
                    MessagingCenter.Send(this, "logout");
                }

                // A failed status only notifies the request; the reply text is still deserialized
                // and returned.
                if (!response.IsSuccessStatusCode)
                {
                    request.OnRequestFailed(response.StatusCode, responseText);
                }

                return JsonConvert.DeserializeObject<T>(responseText);
            }
            catch (HttpRequestException httpEx)
            {
                MessagingCenter.Send(this, "RequestError");
            }
            catch (Exception ex)
            {
                // Other exceptions, including the timeout after the 30 seconds set above, are
                // traced and swallowed.
                Trace.TraceError(ex.ToLogString());
            }

            // Reached only after a caught exception, so callers get the result of deserializing
            // empty text rather than an error.
            return JsonConvert.DeserializeObject<T>(string.Empty);
        }

        public async Task<bool> UploadAsync(string fileName, Stream stream)
        {
            RestClient = new HttpClient();
            RestClient.DefaultRequestHeaders.Clear();
            RestClient.DefaultRequestHeaders.Add("Authorization", AuthenticationService.GetToken());

            var uri = new Uri(AppSettings.ServerUrl + UploadPath);
            var streamContent = new StreamContent(stream);
            // The single part uses the file name as both its field name and its file name, and is
            // always labelled image/jpeg.
            streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                FileName = fileName,
                Name = fileName
            };
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");

            var formDataContent = new MultipartFormDataContent();
            formDataContent.Add(streamContent);

            var response = await RestClient.PostAsync(uri, formDataContent);
            // Throws on a non-success status, so the method either returns true or throws.
            response.EnsureSuccessStatusCode();
            await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode;
        }

        public async Task<bool> UploadDbAsync(Stream dbZipStream)
        {
            RestClient = new HttpClient();
            RestClient.DefaultRequestHeaders.Clear();
            RestClient.DefaultRequestHeaders.Add("Authorization", AuthenticationService.GetToken());

            var uri = new Uri(AppSettings.ServerUrl + UploadDbPath);
            var formDataContent = new MultipartFormDataContent();
            // The stream must be a MemoryStream, because any other type makes the cast null and
            // ToArray then throws. ToArray copies the whole buffer regardless of Position.
            var streamContent = new ByteArrayContent((dbZipStream as MemoryStream).ToArray());
            formDataContent.Add(streamContent, "File", "database.zip");
            var response = await RestClient.PostAsync(uri, formDataContent);
            response.EnsureSuccessStatusCode();
            await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode;
        }
    }
}
