/*
 * Two string labels that tell labor apart from material.
 */
namespace GaltaNia.Leads
{
    public class LaborCode
    {
        #region Constants

        public const string Labor = "Labor";
        public const string Material = "Material";

        #endregion Constants
    }
}
