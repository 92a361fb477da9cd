/*
 * Tracks which of two UI languages is active and switches the culture used for resource lookups to
 * match. Current starts as English without touching any culture, so a culture is set only once
 * SetUrdu or SetEnglish is called.
 */
using System.Globalization;
using Plugin.Multilingual;

namespace GaltaNia.Resources
{
    public static class Language
    {
        public const string Urdu = "اردو";
        public const string English = "English";

        public static string Current { get; private set; }

        static Language()
        {
            Current = English;
        }

        public static void SetUrdu()
        {
            Current = Urdu;
            SetCulture("ur-PK");
        }

        public static void SetEnglish()
        {
            Current = English;
            SetCulture("en-US");
        }

        public static bool IsUrdu()
        {
            return Current == Urdu;
        }

        public static bool IsEnglish()
        {
            return Current == English;
        }

        /// <summary>
        /// Both the Global culture and the multilingual plugin culture are set so they stay in
        /// step; TranslateExtension reads the plugin's culture.
        /// </summary>
        private static void SetCulture(string name)
        {
            var info = new CultureInfo(name);
            Global.Culture = info;
            CrossMultilingual.Current.CurrentCultureInfo = info;
        }
    }
}
