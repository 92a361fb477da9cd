/*
 * Sends a text message to a recipient and returns an SmsResponse.
 */
using System.Threading.Tasks;

namespace GaltaNia.Messaging.Sms
{
    public interface ISmsSender
    {
        Task<SmsResponse> SendSms(string to, string message);
    }
}
