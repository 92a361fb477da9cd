/*
 * Sends SMS messages. The public SendSms posts the recipient, the text and the configured token to
 * the app's own API command endpoint and returns the SmsResponse it gets back. A private overload
 * instead calls an HTTP GET gateway directly and marks the supplied response as succeeded or
 * failed from the reply body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using GaltaNia.Api;


namespace GaltaNia.Messaging.Sms
{

    public class LifeTimeSmsSender : ISmsSender
    {
        private const string UserName = "your-username";
        private const string Password = "your-password";
        private const string ApiKey = "your-api-key";

        /// <summary>
        /// Placeholders: {0} user name, {1} password, {2} recipient, {3} message text.
        /// </summary>
        private const string UrlFormat =
            "http://Lifetimesms.com/api.php?username={0}&password={1}&to={2}&from=SmartSMS&message={3}";

        private readonly HttpClient RestClient = new HttpClient();

        public async Task<SmsResponse> SendSms(string to, string message)
        {
            return await Registry.ApiService().ExecuteAsync<SmsResponse>(new SmsSendRequest
            {
                Token = AppSettings.SmsToken,
                To = to,
                Message = message
            });
        }

        private async Task SendSms(string to, string message, SmsResponse response)
        {
            RestClient.DefaultRequestHeaders.Clear();
            RestClient.Timeout = TimeSpan.FromSeconds(60);

            var url = new Uri(string.Format(UrlFormat, UserName, Password, to, message));

            var responseMessage = await RestClient.GetAsync(url);

            // A non-success status code returns without touching response, so IsSuccess keeps
            // whatever value it already had.
            if (responseMessage.IsSuccessStatusCode)
            {
                // The body is lowercased first, so "ok" in any casing counts as success.
                var responseText = (await responseMessage.Content.ReadAsStringAsync()).ToLowerInvariantSafe();

                if (responseText.Contains("ok"))
                {
                    response.IsSuccess = true;
                }
                else
                {
                    response.IsSuccess = false;
                }
            }
        }

        /// <summary>
        /// Request body for the API command; Resource names the relative API path.
        /// </summary>
        public class SmsSendRequest : RestRequest
        {
            public override string Resource => "api/command/SmsSender";
            public string Token { get; set; }
            public string To { get; set; }
            public string Message { get; set; }
        }
    }
}
