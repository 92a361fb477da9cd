/*
 * Holds SMS data as plain properties: one sent or fetched message, and the code, message,
 * more-info text and status of an SMS error.
 */
using System;

namespace GaltaNia.Messaging.Sms
{
    /// <summary>
    /// A sent or fetched SMS as TwilioApi hands it back.
    /// </summary>
    public class TwilioMessage
    {
        public string AccountSid { get; set; }
        public string ApiVersion { get; set; }
        public string Body { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateSent { get; set; }
        public DateTime DateUpdated { get; set; }
        public string Direction { get; set; }
        /// <summary>
        /// ErrorCode is nullable, so a message without an error carries null rather than 0.
        /// </summary>
        public int? ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string From { get; set; }
        public int NumImages { get; set; }
        public int NumSegments { get; set; }
        public decimal Price { get; set; }
        public string Sid { get; set; }
        public string Status { get; set; }
        public string To { get; set; }
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// Despite its name this is a plain class, not an Exception, so it is read as data and cannot
    /// be thrown.
    /// </summary>
    public class SMSException
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string MoreInfo { get; set; }
        public string Status { get; set; }
    }

    public class TwilioAccount
    {
    }
}
