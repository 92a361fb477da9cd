/*
 * Wizard step that reads a labor amount and description into the bound HireCrewModel, then asks
 * the wizard to move on.
 */
using GaltaNia.Orders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.HireCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step2 : Common.StepPageBase
    {
        public Step2()
        {
            InitializeComponent();

            LaborAmount.Keyboard = Xamarin.Forms.Keyboard.Numeric;
        }

        protected override void OnAppearing()
        {
        	base.OnAppearing();
        }

        protected override Xamarin.Forms.ProgressBar ProgressBar => WizardProgressBar;

        private async void NextButton_Clicked(object sender, System.EventArgs e)
        {
            // Without an attached wizard, the click does nothing and the model is left unchanged.
            if (Wizard == null) { return; }

            var model = BindingContext as HireCrewModel;
            if (model != null)
            {
                // Empty or unparseable text is stored as 0, so "abc" gives 0.
                model.LaborAmount = double.TryParse(LaborAmount.Text, out var amount) ? amount : 0d;
                model.LaborDescription = LaborDescription.Text;
            }

            await Wizard.NextAsync(this);
        }
    }
}
