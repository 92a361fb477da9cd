/*
 * Shows the opening page of a wizard: a welcome control with a settable program title, a Next
 * button and a Cancel toolbar item. Both actions forward to the IWizard assigned to the Wizard
 * property and do nothing while that property is null.
 */
using Xamarin.Forms;
using GaltaNia.Controls;
using GaltaNia.Resources;

namespace GaltaNia.Common
{
    public class WelcomePage : ContentPage, IWizardPage
    {
        WelcomeControl _WelcomeControl;
        public string ProgramTitle
        {
            get => _WelcomeControl.ProgramTitle;
            set => _WelcomeControl.ProgramTitle = value;
        }

        public IWizard Wizard { get; set; }

        public WelcomePage()
        {
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", new System.Action(Cancel_Clicked)));
            NavigationPage.SetHasBackButton(this, false);
            this.BackgroundColor = Color.White;
            BuildPage();
        }
        void BuildPage()
        {
            var mainStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding= new Thickness(0)
            };
            _WelcomeControl = new WelcomeControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var nextButton = new Button
            {
                Text = Global.Next,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            nextButton.Style = (Style)Application.Current.Resources["WizardButton"];
            nextButton.Clicked += NextButton_Clicked;
            mainStack.Children.Add(_WelcomeControl);
            mainStack.Children.Add(nextButton);
            Content = mainStack;
        }

        async void NextButton_Clicked(object sender, System.EventArgs e)
        {
            if (Wizard != null)
            {
                await Wizard.NextAsync(this);
            }
        }
        public void Cancel_Clicked()
        {
            if (Wizard != null)
            {
                // The Task returned by Cancel is not awaited here; the confirmation dialog and the
                // pop still run, and the Wizard<T> implementation logs its own exceptions.
                Wizard.Cancel(this);
            }
        }
        /// <summary>
        /// Left empty because this page has no progress bar to update.
        /// </summary>
        public void SetProgress(double value) { }

    }
}
