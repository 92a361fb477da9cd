/*
 * Lets a wizard page hold its controlling wizard and receive a progress value.
 */
namespace GaltaNia.Common
{
    public interface IWizardPage
    {
        IWizard Wizard { get; set; }
        void SetProgress(double value);
    }
}
