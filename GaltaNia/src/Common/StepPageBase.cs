/*
 * Common base for wizard step pages. Each subclass supplies a ProgressBar, which Progress and
 * SetProgress drive, and the Wizard it steps through is assigned from outside. The constructor
 * adds a Cancel toolbar item and a back-button title, and routes cancel and back presses to the
 * Wizard.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public abstract class StepPageBase : ContentPage, IWizardPage
    {
        public static readonly BindableProperty EnableBackButtonOverrideProperty = BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool), typeof(StepPageBase), true, BindingMode.TwoWay);

        /// <summary>
        /// Progress reads this on every get and set, so a subclass must return a bar created in its
        /// constructor.
        /// </summary>
        protected abstract ProgressBar ProgressBar { get; }

        public bool EnableBackButtonOverride
        {
            get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
            set { SetValue(EnableBackButtonOverrideProperty, value); }
        }

        public double Progress
        {
            get { return ProgressBar.Progress; }
            set { ProgressBar.Progress = value; }
        }

        public Action CustomBackButtonAction { get; set; }

        public IWizard Wizard { get; set; }

        public void SetProgress(double value)
        {
            Progress = value;
        }

        public StepPageBase()
        {
            // The default custom back action tells the Wizard to step back and then pops this
            // page.
            CustomBackButtonAction = OnWizardBack;
            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Primary));
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, GaltaNia.Resources.Global.Back);
            this.BackgroundColor = Color.White;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void OnWizardBack()
        {
            Wizard.Back(this);
            await Navigation.PopAsync();
        }

        public virtual async void CancelClicked()
        {
            await Wizard.Cancel(this);
        }

        protected override bool OnBackButtonPressed()
        {
            // The Wizard is told first and then the default handling runs, so Wizard must be set
            // by then.
            Wizard.Back(this);
            return base.OnBackButtonPressed();
        }
    }
}
