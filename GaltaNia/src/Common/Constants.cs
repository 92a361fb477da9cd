/*
 * Holds app-wide constants: two status labels, a theme colour parsed from hex, and a
 * day-month-year date format.
 */
using System;
namespace GaltaNia.Common
{
    public static class Constants
    {
        public const string In_Progress = "In Progress";
        public const string Done = "Done";
        public static readonly Xamarin.Forms.Color ThemeColor = Xamarin.Forms.Color.FromHex("#f96302");
        public const string dateonlydisplay = "dd/MM/yyyy";

    }
}
