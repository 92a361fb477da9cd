// Stand-in for the Acr.UserDialogs package (not served here): alerts and action sheets go to the host's
// Ask hook and complete with its answer; toasts and loading texts are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear }

    public interface IProgressDialog
    {
        void Hide();
    }

    public class ActionSheetConfig
    {
        internal readonly List<KeyValuePair<string, Action>> Options = new List<KeyValuePair<string, Action>>();
        internal KeyValuePair<string, Action> Cancel = new KeyValuePair<string, Action>("Cancel", null);

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new KeyValuePair<string, Action>(text, action));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new KeyValuePair<string, Action>(text ?? "Cancel", action);
            return this;
        }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; }
        public System.Drawing.Color? BackgroundColor { get; set; }
        public System.Drawing.Color? MessageTextColor { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Host: shows a dialog (title, message, buttons) and completes with the text of the chosen button. Unset, an
        /// alert completes at once and an action sheet is cancelled.
        /// </summary>
        public static Func<string, string, string[], Task<string>> Ask { get; set; }

        /// <summary>
        /// With no Ask hook, or an answer that matches no button, the result is null; a match gives
        /// back the button's own text, whatever case the answer used.
        /// </summary>
        static async Task<string> AskAsync(string title, string message, params string[] buttons)
        {
            var answer = Ask == null ? null : await Ask(title, message, buttons);
            return buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            if (title != null)
                Console.WriteLine("[loading] " + title);
        }

        public void HideLoading() { }

        /// <summary>
        /// onCancel and cancelText are not used, and Hide on the returned dialog does nothing.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true,
            MaskType? maskType = null)
        {
            if (show)
                ShowLoading(title, maskType);
            return new Progress();
        }

        public void Alert(string message, string title = null, string okText = null) =>
            _ = AlertAsync(message, title, okText);

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
            AskAsync(title, message, okText ?? "OK");

        public async void ActionSheet(ActionSheetConfig config)
        {
            var options = config.Options.Concat(new[] { config.Cancel }).ToList();
            var answer = await AskAsync(null, null, options.Select(o => o.Key).ToArray());
            // A null or unmatched answer leaves chosen at its default, with a null Key, so the
            // Cancel action runs.
            var chosen = options.FirstOrDefault(o => answer != null && o.Key == answer);
            (chosen.Key == null ? config.Cancel.Value : chosen.Value)?.Invoke();
        }

        public async Task<string> ActionSheetAsync(string title, string cancel, string destructive,
            CancellationToken? cancelToken = null, params string[] buttons)
        {
            var all = buttons.Concat(new[] { destructive, cancel }).Where(b => b != null).ToArray();
            return await AskAsync(title, null, all) ?? cancel;
        }

        public void Toast(string title, TimeSpan? dismissTimer = null) => Console.WriteLine("[toast] " + title);

        /// <summary>
        /// The colours and duration are ignored; only the message is printed.
        /// </summary>
        public void Toast(ToastConfig cfg) => Toast(cfg.Message);

        public void ShowError(string message, int timeoutMillis) => Console.WriteLine("[error] " + message);

        class Progress : IProgressDialog
        {
            public void Hide() { }
        }
    }
}
