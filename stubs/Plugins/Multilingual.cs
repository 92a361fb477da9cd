// Stand-in for the Plugin.Multilingual package (not served here): holds the culture the app translates with.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new State();

        class State : IMultilingual
        {
            public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentUICulture;
        }
    }
}
