/*
 * Result of an SMS send: a success flag plus a set of distinct error messages, which starts out
 * empty.
 */
using System.Collections.Generic;

namespace GaltaNia.Messaging.Sms
{
    public class SmsResponse
    {
        public SmsResponse()
        {
            Errors = new HashSet<string>();
        }

        public bool IsSuccess { get; set; }
        public HashSet<string> Errors { get; set; }
    }
}
