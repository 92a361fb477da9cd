/*
 * Each method turns the value into invariant-culture text and then calls TryParse, so null, empty
 * text and text such as "1,5" all give null.
 */
using System;
using System.Globalization;

namespace GaltaNia
{
    /// <summary>
    /// Conversions that give null (or 0 for ToInt) instead of throwing on a missing or malformed
    /// value.
    /// </summary>
    public static class SafeConvert
    {
        public static int? ToInt32(object value)
        {
            int result;
            // A boxed 3.0 becomes "3" and parses, but 3.5 becomes "3.5" and gives null, because
            // NumberStyles.Integer allows no decimal point.
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        public static int ToInt(string value)
        {
            // Both "0" and text that fails to parse come back as 0.
            return ToInt32(value) ?? 0;
        }

        public static double? ToDouble(object value)
        {
            double result;
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : (double?)null;
        }

        public static bool? ToBoolean(object value)
        {
            bool result;
            return bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? result : (bool?)null;
        }
    }
}
