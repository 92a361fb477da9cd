/*
 * Wraps the Twilio REST library to send a message and to fetch one by sid. Credentials are read
 * from AppSettings once, when the class is first used, and the client is initialised with them on
 * every call. Both methods copy the library's message into a TwilioMessage and build an
 * SMSException when the service reports error text. Neither method throws: any exception becomes a
 * response whose Error carries only the exception's message and whose Message is null.
 * TwilioSmsResponse and UsageResult are the plain result types.
 */
using System;
using System.Collections.Generic;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace GaltaNia.Messaging.Sms
{
    public static class TwilioApi
    {
        /// <summary>
        /// Static readonly, so settings changed after first use are not picked up.
        /// </summary>
        private static readonly string AccountSid = AppSettings.TwilioAccoundSid;
        private static readonly string AuthToken = AppSettings.TwilioAuthToken;

        public static TwilioSmsResponse GetMessage(string sid)
        {
            try
            {
                // The client is re-initialised on every call rather than once, so each request
                // runs with these credentials.
                TwilioClient.Init(AccountSid, AuthToken);

                var message = MessageResource.Fetch(new FetchMessageOptions(sid));

                SMSException error = null;

                // An error is recorded only when the fetched message has a non-blank ErrorMessage;
                // Code becomes "0" when ErrorCode is null.
                if (message != null && !string.IsNullOrWhiteSpace(message.ErrorMessage))
                {
                    error = new SMSException
                    {
                        Code = Convert.ToString(message.ErrorCode.GetValueOrDefault()),
                        Message = message.ErrorMessage,
                        MoreInfo = string.Format("Direction: {0},Api Version: {1}", message.Direction.ToString(),
                            message.ApiVersion),
                        Status = message.Status.ToString()
                    };
                }

                // Nullable service fields get defaults: missing dates become DateTime.MinValue,
                // segments become 1 and price 0 when SafeConvert gives null, and the image count
                // is always 0. Uri is parsed from the message's Uri string.
                return new TwilioSmsResponse
                {
                    Message = new TwilioMessage
                    {
                        AccountSid = message.AccountSid,
                        ApiVersion = message.ApiVersion,
                        Body = message.Body,
                        DateCreated = message.DateCreated.GetValueOrDefault(),
                        DateSent = message.DateSent.GetValueOrDefault(),
                        DateUpdated = message.DateUpdated.GetValueOrDefault(),
                        Direction = message.Direction.ToString(),
                        ErrorCode = message.ErrorCode,
                        ErrorMessage = message.ErrorMessage,
                        From = message.From.ToString(),
                        NumImages = 0,
                        NumSegments = SafeConvert.ToInt32(message.NumSegments) ?? 1,
                        Price = (decimal)(SafeConvert.ToDouble(message.Price) ?? 0),
                        Sid = message.Sid,
                        Status = message.Status.ToString(),
                        To = message.To,
                        Uri = new Uri(message.Uri)
                    },
                    Error = error
                };
            }
            catch (Exception e)
            {
                // Any failure from the network, the service or the mapping lands here; callers
                // must check Error before reading Message, which is null in this case.
                return new TwilioSmsResponse
                {
                    Error = new SMSException
                    {
                        Message = e.Message
                    }
                };
            }
        }

        public static TwilioSmsResponse SendMessage(string from, string to, string body)
        {
            try
            {
                TwilioClient.Init(AccountSid, AuthToken);

                // Creating the resource sends the message; in this positional call the recipient
                // comes first and the sender third.
                var message = MessageResource.Create(new PhoneNumber(to), null, new PhoneNumber(from), null, body);

                SMSException error = null;

                // Same rule as GetMessage: a non-blank ErrorMessage yields an SMSException
                // alongside the mapped message.
                if (!string.IsNullOrWhiteSpace(message.ErrorMessage))
                {
                    error = new SMSException
                    {
                        Code = Convert.ToString(message.ErrorCode.GetValueOrDefault()),
                        Message = message.ErrorMessage,
                        MoreInfo = string.Format("Direction: {0},Api Version: {1}", message.Direction.ToString(),
                            message.ApiVersion),
                        Status = message.Status.ToString()
                    };
                }

                // From echoes the caller's sender argument rather than the service's value; the
                // other fields map as in GetMessage.
                return new TwilioSmsResponse
                {
                    Message = new TwilioMessage
                    {
                        AccountSid = message.AccountSid,
                        ApiVersion = message.ApiVersion,
                        Body = message.Body,
                        DateCreated = message.DateCreated.GetValueOrDefault(),
                        DateSent = message.DateSent.GetValueOrDefault(),
                        DateUpdated = message.DateUpdated.GetValueOrDefault(),
                        Direction = message.Direction.ToString(),
                        ErrorCode = message.ErrorCode,
                        ErrorMessage = message.ErrorMessage,
                        From = from,
                        NumImages = 0,
                        NumSegments = SafeConvert.ToInt32(message.NumSegments) ?? 1,
                        Price = (decimal)(SafeConvert.ToDouble(message.Price) ?? 0),
                        Sid = message.Sid,
                        Status = message.Status.ToString(),
                        To = message.To,
                        Uri = new Uri(message.Uri)
                    },
                    Error = error
                };
            }
            catch (Exception e)
            {
                // A send rejected by the service surfaces as an exception from Create and is
                // returned here as Error text.
                return new TwilioSmsResponse
                {
                    Error = new SMSException
                    {
                        Message = e.Message
                    }
                };
            }
        }
    }

    /// <summary>
    /// Common result shape for the Twilio calls; Error is non-null whenever something went wrong,
    /// including service-reported errors that come alongside a populated Message.
    /// </summary>
    public class TwilioSmsResponse
    {
        public object Result { get; set; }
        public TwilioMessage Message { get; set; }
        public TwilioAccount Account { get; set; }
        public List<UsageResult> UsageResults { get; set; }
        public SMSException Error { get; set; }
    }

    /// <summary>
    /// One usage record per category and period: count, usage and price, each with its unit string,
    /// covering StartDate to EndDate.
    /// </summary>
    public class UsageResult
    {
        public string AccountSid { get; set; }
        public string Category { get; set; }
        public double Count { get; set; }
        public string CountUnit { get; set; }
        public string Description { get; set; }
        public DateTime EndDate { get; set; }
        public double Price { get; set; }
        public string PriceUnits { get; set; }
        public DateTime StartDate { get; set; }
        public double Usage { get; set; }
        public string UsageUnit { get; set; }
    }
}
