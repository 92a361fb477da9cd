/*
 * Picks a .NET numeric format string for a quantity from its unit: the listed units such as kg or
 * sq ft get two decimals (N2), and any other, empty or null unit gets none (N0).
 */
namespace GaltaNia.Helpers
{
    public static class UoMHelper
    {
        public static string GetNumberFormat(string unit)
        {
            if (string.IsNullOrWhiteSpace(unit))
                return "N0";

            // Lower-casing makes the match case-insensitive, so "KG" gives N2 and "pcs" gives N0.
            var u = unit.ToLowerInvariantSafe();
            switch (u)
            {
                case "in":
                case "ft":
                case "kg":
                case "l":
                case "sq ft":
                case "sq yd":
                case "ml":
                case "lf":
                    return "N2";
                default:
                    return "N0";
            }
        }
    }
}
