/*
 * Compiled XAML wizard step that gives its progress bar to the shared step base and asks the
 * wizard to advance when Next is clicked.
 */
namespace GaltaNia.Jobs.Complete {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LaborStep : global::GaltaNia.Common.StepPageBase {
        
        protected override global::Xamarin.Forms.ProgressBar ProgressBar {
            get {
                return this.WizardProgressBar;
            }
        }
        
        public LaborStep() {
            this.InitializeComponent();
            // Subscribed after InitializeComponent, which creates NextButton.
            this.NextButton.Clicked += this.NextButtonClicked;
        }
        
        private async void NextButtonClicked(object sender, global::System.EventArgs e) {
            // Passes this page so the wizard knows which step is advancing.
            await this.Wizard.NextAsync(this);
        }
    }
}
