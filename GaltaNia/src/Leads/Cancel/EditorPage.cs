/*
 * A wizard step page that shows a question above a multiline editor, with a Next button
 * underneath. The editor's text is bound two-way to the binding-context property named by
 * PropertyName. The constructor builds every control first, so the Question and PropertyName
 * setters can run afterwards, as object initializers do, and reach controls that already exist.
 * Clicking Next passes this page to the owning wizard's NextAsync.
 */
using GaltaNia.Common;
using System;
using Xamarin.Forms;

namespace GaltaNia.Leads.Cancel
{
    public class EditorPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly Editor TextEditor;
        protected readonly Button NextButton;
        /// <summary>
        /// These four static values are read from Application.Current.Resources once, when the type
        /// is first used. Their keys must therefore be registered before the first EditorPage is
        /// created, or the lookup fails.
        /// </summary>
        static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        static readonly Color _TextEditorBgColor = (Color)Application.Current.Resources["LightBackgroundColor"];
        static readonly Color _QuestionLabelTextColor = (Color)Application.Current.Resources["Primary"];

        /// <summary>
        /// Starts empty so that the getter never returns null before any binding has been set.
        /// </summary>
        string _PropertyName = string.Empty;
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                _PropertyName = value;
                // Each set adds a fresh TwoWay binding from the editor's Text to this path on the
                // binding context, replacing the earlier one. The path is resolved only at
                // runtime, so a misspelt property name gives no compile error.
                TextEditor.SetBinding(Editor.TextProperty, value, BindingMode.TwoWay);
            }
        }
        public bool IsRequired { get; set; }
        public string Question
        {
            // Question keeps no state of its own and reads and writes the label's text directly.
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        /// <summary>
        /// Exposes this page's own bar to the base class.
        /// </summary>
        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        public EditorPage()
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == "iOS" ? 0 : new Thickness(0, -6, 0, 0)
            };

            var formLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5
            };

            QuestionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = _QuestionLabelTextColor
            };

            var questionUnderlineView = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Color = (Color)Application.Current.Resources["LightBackgroundColor"],
                HeightRequest = 1
            };

            TextEditor = new Editor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = _TextEditorBgColor,
                Placeholder = "Type Here.."
            };
            TextEditor.Focus();

            // The order of the children is the on-screen order from top to bottom: bar, question,
            // underline, editor frame, Next button.
            layout.Children.Add(WizardProgressBar);
            layout.Children.Add(QuestionLabel);
            layout.Children.Add(questionUnderlineView);

            // Wraps the editor in a rounded white frame, which has a shadow only on Android.
            var editorFrame = new Frame
            {
                Content = TextEditor,
                Padding = 2,
                CornerRadius = 5,
                BorderColor = (Color)Application.Current.Resources["BoxShawdoColor"],
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = (Device.RuntimePlatform == "Android")
            };
            formLayout.Children.Add(editorFrame);

            NextButton = new Button
            {
                Text = GaltaNia.Resources.Global.Next,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            NextButton.Clicked += NextButtonClicked;

            layout.Children.Add(formLayout);
            layout.Children.Add(NextButton);

            Content = layout;
        }

        /// <summary>
        /// Next moves the wizard on to its following page.
        /// </summary>
        async void NextButtonClicked(object sender, EventArgs e)
        {
            await Wizard.NextAsync(this);
        }
    }
}
