/*
 * Shows one wizard step: a question label, a multi-line editor and a Next button, stacked under
 * the wizard's progress bar. The editor's text is bound two-way to whichever model property
 * PropertyName names, so typing writes straight into the page's BindingContext. Next advances the
 * wizard through Wizard.NextAsync unless the answer is required and still blank.
 */
using System;
using GaltaNia.Common;
using GaltaNia.Resources;
using Xamarin.Forms;

namespace GaltaNia.Jobs.Cancel
{
    public partial class EditorPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly Editor TextEditor;
        protected readonly Button NextButton;

        /// <summary>
        /// These resources are looked up once for the type and shared by all instances.
        /// </summary>
        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        private static readonly Color _TextEditorBgColor = (Color)Application.Current.Resources["LightBackgroundColor"];

        private string _PropertyName = string.Empty;
        /// <summary>
        /// Each assignment rebinds the editor and replaces the earlier binding. For example,
        /// PropertyName = "Description" makes the editor read and write the model's Description.
        /// </summary>
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                _PropertyName = value;
                TextEditor.SetBinding(Editor.TextProperty, value, BindingMode.TwoWay);
            }
        }

        /// <summary>
        /// Checked only when Next is pressed; the page shows no error state for a missing answer.
        /// </summary>
        public bool IsRequired { get; set; }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }

        public EditorPage()
        {
            var root = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // On platforms other than iOS the bar gets a -6 top margin that lifts it; on iOS the
            // margin is zero.
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == Device.iOS ? (Thickness)0 : new Thickness(0, -6, 0, 0)
            };

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            QuestionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };

            TextEditor = new Editor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = _TextEditorBgColor
            };
            TextEditor.Focus();

            content.Children.Add(QuestionLabel);
            content.Children.Add(TextEditor);

            NextButton = new Button
            {
                Text = Global.Next,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            NextButton.Clicked += NextButtonClicked;

            // The bar goes first, then the question area, then Next, which its End option keeps at
            // the bottom.
            root.Children.Add(WizardProgressBar);
            root.Children.Add(content);
            root.Children.Add(NextButton);
            
            Content = root;
        }

        /// <summary>
        /// Moves the wizard on; a required answer must not be blank.
        /// </summary>
        private async void NextButtonClicked(object sender, EventArgs e)
        {
            // Whitespace-only text counts as blank, so "   " is rejected and the tap is ignored
            // without any message. An optional page moves on even when the editor is empty.
            if (IsRequired && string.IsNullOrWhiteSpace(TextEditor.Text))
                return;
            await Wizard.NextAsync(this);
        }
    }
    
}
