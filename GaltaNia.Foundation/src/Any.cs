/*
 * Shared app helpers: plain holders for drop-down choices and image details, plus extension
 * methods for collections, exception logging, week and day boundaries, loading indicators, toasts,
 * alerts and grid layout. The Next/Previous methods move through a sequence by position relative
 * to a current item and stop at the ends rather than wrap. The loading helpers all go through the
 * one UserDialogs.Instance, so a ShowLoading call is meant to be paired with HideLoading. The date
 * helpers treat Monday as the first day of a week.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia
{
    /// <summary>
    /// Value is an untyped object, so consumers must cast it back to whatever type they stored in
    /// it.
    /// </summary>
    public class DropDownItem
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class ImageInfo
    {
        /// <summary>
        /// Each new instance gets a fresh Guid, so two ImageInfo objects do not share a reference
        /// number unless one is overwritten through the public setter.
        /// </summary>
        public ImageInfo()
        {
            ReferenceNumber = Guid.NewGuid();
        }
        public Guid ReferenceNumber { get; set; }
        public string LocalImagePath { get; set; }
        public string Description { get; set; }
        public string ServerImageUrl { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// Copies items one at a time in enumeration order; a null collection throws when the
        /// foreach starts.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> collection)
        {
            var ObservableCollection = new ObservableCollection<T>();
            foreach (var item in collection)
            {
                ObservableCollection.Add(item);
            }

            return ObservableCollection;
        }

        /// <summary>
        /// Null becomes an empty string, so callers can lower-case values that may be missing
        /// without checking for null first.
        /// </summary>
        public static string ToLowerInvariantSafe(this string str)
        {
            return (str ?? string.Empty).ToLowerInvariant();
        }

        /// <summary>
        /// Finds current by equality of the whole key/value pair, in the dictionary's enumeration
        /// order, and returns the pair after it; the last pair returns itself. A pair that is not
        /// found gives index -1, so the first pair comes back, and an empty dictionary returns
        /// current.
        /// </summary>
        public static KeyValuePair<K, V> Next<K, V>(this IDictionary<K, V> ienumerable, KeyValuePair<K, V> current)
        {
            var list = ienumerable.ToList();
            var i = list.IndexOf(current);
            if (i < (list.Count() - 1))
            {
                return list.ElementAt(i + 1);
            }
            return current;
        }

        /// <summary>
        /// Returns the pair before current; the first pair and a pair that is not found (index -1)
        /// both return current unchanged.
        /// </summary>
        public static KeyValuePair<K, V> Previous<K, V>(this IDictionary<K, V> ienumerable, KeyValuePair<K, V> current)
        {
            var list = ienumerable.ToList();
            var i = list.IndexOf(current);
            if (i >= 1)
            {
                return list.ElementAt(i - 1);
            }

            return current;
        }

        /// <summary>
        /// A null current starts at the first element, or default when the list is empty. Otherwise
        /// IndexOf matches by equality, so with duplicates the first occurrence wins: for [a, b,
        /// c], Next(b) is c and Next(c) stays c. An item not in the list gives index -1 and returns
        /// the first element.
        /// </summary>
        public static T Next<T>(this IEnumerable<T> ienumerable, T current)
        {
            var list = ienumerable.ToList();
            if (current == null)
            {
                return list.FirstOrDefault();
            }
            var i = list.IndexOf(current);
            if (i < (list.Count() - 1))
            {
                return list.ElementAt(i + 1);
            }

            return current;
        }

        /// <summary>
        /// A null current also returns the first element, not the last. For [a, b, c], Previous(b)
        /// is a and Previous(a) stays a, and an item not in the list is returned as it is.
        /// </summary>
        public static T Previous<T>(this IEnumerable<T> ienumerable, T current)
        {
            var list = ienumerable.ToList();

            if (current == null)
            {
                return list.FirstOrDefault();
            }

            var i = list.IndexOf(current);
            if (i >= 1)
            {
                return list.ElementAt(i - 1);
            }

            return current;
        }

        /// <summary>
        /// Follows the InnerException chain from the outer exception inward, writing each message
        /// and stack trace followed by a blank line, so causes appear after what wrapped them; a
        /// null ex gives an empty string.
        /// </summary>
        public static string ToLogString(this Exception ex)
        {
            var sb = new StringBuilder();
            var e = ex;
            while (e != null)
            {
                sb.AppendLine(e.Message);
                sb.AppendLine(e.StackTrace);
                sb.AppendLine();
                e = e.InnerException;
            }
            return sb.ToString();
        }

        public static DateTime FirstDayOfWeek(this DateTime date)
        {
            // DayOfWeek numbers Sunday 0 through Saturday 6, so adding 6 and taking mod 7 gives
            // the days since Monday: Monday 1 gives 0 and Sunday 0 gives 6. A Wednesday (3) gives
            // -2 and steps back to Monday, and .Date drops the time.
            var diff = -(((int)date.DayOfWeek + 6) % 7);
            return date.AddDays(diff).Date;
        }

        public static DateTime StartOfDay(this DateTime date)
        {
            return date.Date;
        }

        public static DateTime EndOfDay(this DateTime date)
        {
            // One millisecond before the next midnight, 23:59:59.999, which serves as an inclusive
            // upper bound for the day.
            return date.Date.AddDays(1).AddMilliseconds(-1);
        }

        public static DateTime LastDayOfWeek(this DateTime date)
        {
            // Monday midnight plus seven days, minus one millisecond, lands on Sunday 23:59:59.999
            // of the same week.
            return date.FirstDayOfWeek().AddDays(7).AddMilliseconds(-1);
        }

        public static string GetSmallName(this DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Friday:
                    return "Fri";
                case DayOfWeek.Monday:
                    return "Mon";
                case DayOfWeek.Saturday:
                    return "Sat";
                case DayOfWeek.Sunday:
                    return "Sun";
                case DayOfWeek.Thursday:
                    return "Thu";
                case DayOfWeek.Tuesday:
                    return "Tue";
                case DayOfWeek.Wednesday:
                    return "Wed";
                // Every defined DayOfWeek has its own case, so only out-of-range casts reach this
                // and map to Mon.
                default:
                    return "Mon";
            }
        }

        public static void ShowLoading(this Page page, string message)
        {
            // A null message falls back to the localized SigningIn text.
            UserDialogs.Instance.Loading(message ?? Resources.Global.SigningIn);
        }

        public static void ShowLoading(this Page page, string message, MaskType maskType)
        {
            // Same fallback; passes no cancel callback or cancel text, shows the loader
            // immediately and applies the given mask.
            UserDialogs.Instance.Loading(message ?? Resources.Global.SigningIn, null, null, true, maskType);
        }

        public static async Task DisplayInternetProblemMessage(this Page page)
        {
            await page.DisplayAlert(Resources.Global.SorrySomethingWentWrong, Resources.Global.PleaseCheckYourInternetConnection, Resources.Global.Ok);
        }

        /// <summary>
        /// Two-second toast through the shared UserDialogs instance, white text on green.
        /// </summary>
        public static void ToastSuccess(this Page page, string message)
        {
            var dm = UserDialogs.Instance;

            var toast = new ToastConfig(message);
            toast.BackgroundColor = System.Drawing.Color.Green;
            toast.MessageTextColor = System.Drawing.Color.White;
            toast.Duration = TimeSpan.FromSeconds(2);
            dm.Toast(toast);
        }

        /// <summary>
        /// Same toast as ToastSuccess but on red.
        /// </summary>
        public static void ToastFailed(this Page page, string message)
        {
            var dm = UserDialogs.Instance;

            var toast = new ToastConfig(message);
            toast.BackgroundColor = System.Drawing.Color.Red;
            toast.MessageTextColor = System.Drawing.Color.White;
            toast.Duration = TimeSpan.FromSeconds(2);
            dm.Toast(toast);
        }

        public static void HideLoading(this Page page)
        {
            UserDialogs.Instance.Loading(null).Hide();
        }

        /// <summary>
        /// Appends rather than replaces, adding equal 1* rows and columns; note that columns come
        /// first in the arguments, so (3, 2) adds two rows and three columns on top of any existing
        /// definitions.
        /// </summary>
        public static void DefineColumnAndRow(this Grid grid, int columns, int rows)
        {
            for (int i = 0; i < rows; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }
            for (int i = 0; i < columns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
        }
    }
}
