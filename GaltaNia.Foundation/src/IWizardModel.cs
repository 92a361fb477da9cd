/*
 * Contract for a wizard model that sets itself up through Prepare.
 */
namespace GaltaNia
{
    public interface IWizardModel
    {
        void Prepare();
    }
}
