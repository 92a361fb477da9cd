// Stand-in for the Plugin.Messaging package (not served here): this machine has no telephony, so the phone dialer
// and SMS messenger print what they would do.
using System;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface ISmsTask
    {
        bool CanSendSms { get; }
        void SendSms(string recipient = null, string message = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
        ISmsTask SmsMessenger { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new Printer();

        class Printer : IMessaging, IPhoneCallTask, ISmsTask
        {
            public IPhoneCallTask PhoneDialer => this;
            public ISmsTask SmsMessenger => this;
            /// <summary>
            /// Both report true even though nothing is dialled or sent; the package reports whether
            /// the device can do it.
            /// </summary>
            public bool CanMakePhoneCall => true;
            public bool CanSendSms => true;

            public void MakePhoneCall(string number, string name = null) =>
                Console.WriteLine($"[phone] call {number}" + (name == null ? "" : $" ({name})"));

            public void SendSms(string recipient = null, string message = null) =>
                Console.WriteLine($"[sms] to {recipient}" + (message == null ? "" : $": {message}"));
        }
    }
}
