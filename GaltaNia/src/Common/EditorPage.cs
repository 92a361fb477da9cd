/*
 * Builds a wizard step page that asks one free-text question and collects the answer. The
 * constructor assembles a progress bar, question label, framed editor and action button.
 * PropertyName binds the editor's text two-way to that property on the page's binding context.
 * Every text change, and every change of IsRequired, relabels the button as Next or Skip. A click
 * refuses to advance while a required answer is blank, then raises Finished once and calls
 * Wizard.NextAsync; OnAppearing clears the one-tap guard so a revisited page can advance again.
 */
using GaltaNia.Orders;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Common
{
    public class EditorPage : StepPageBase
    {
        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly Editor TextEditor;
        protected readonly Button NextButton;

        static readonly Style _NextButtonStyle;
        static readonly Style _QuestionLabelStyle;
        static readonly Color _TextEditorBgColor;

        /// <summary>
        /// Starts as an empty string rather than null, so the null check in NextButtonClicked
        /// passes even when no binding path was ever assigned.
        /// </summary>
        string _PropertyName = string.Empty;
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                _PropertyName = value;
                // Each assignment replaces the editor's previous Text binding; the path is
                // resolved against the editor's BindingContext, which it inherits from the page.
                TextEditor.SetBinding(Editor.TextProperty, value, BindingMode.TwoWay);
            }
        }

        bool _IsRequired;
        public bool IsRequired
        {
            get
            {
                return _IsRequired;
            }
            set
            {
                _IsRequired = value;
                // Relabels immediately with the current text, so toggling IsRequired takes effect
                // without waiting for a keystroke.
                SetButtonText(TextEditor.Text);
            }
        }

        /// <summary>
        /// Non-blank text always gives Next; blank text gives Next when required (the click then
        /// does nothing) and Skip when optional, e.g. "   " with IsRequired false shows Skip.
        /// </summary>
        void SetButtonText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                NextButton.Text = GaltaNia.Resources.Global.Next;
            else
            {
                if (IsRequired)
                    NextButton.Text = GaltaNia.Resources.Global.Next;
                else
                    NextButton.Text = GaltaNia.Resources.Global.Skip;
            }
        }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        public EventHandler Finished { get; set; }

        /// <summary>
        /// Set by the first accepted click so repeated taps during the awaited navigation cannot
        /// raise Finished twice or advance two steps; cleared again in OnAppearing.
        /// </summary>
        bool _IsTapped = false;

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        static EditorPage()
        {
            // The static constructor reads these resources once for the type, so
            // Application.Current and these keys must exist before the first EditorPage is
            // created, or type initialization fails.
            _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
            _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
            _TextEditorBgColor = (Color)Application.Current.Resources["LightBackgroundColor"];
        }

        public EditorPage()
        {

            var mainContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };

            // On platforms other than iOS the bar is pulled up 6 units by a negative top margin.
            WizardProgressBar = new ProgressBar
            {
                MinimumHeightRequest = 1,
                Margin = Device.RuntimePlatform == "iOS" ? new Thickness(0) : new Thickness(0, -6, 0, 0)
            };

            var mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                Margin = 0
            };

            QuestionLabel = new Label
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)Application.Current.Resources["Primary"],
            };

            var labelBoxView = new BoxView()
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
                Placeholder = "Type Here..",
            };
            TextEditor.TextChanged += TextEditor_TextChanged;

            TextEditor.Focus();

            mainContent.Children.Add(WizardProgressBar);
            mainContent.Children.Add(QuestionLabel);
            mainContent.Children.Add(labelBoxView);

            // The 2-unit white padding around the light-background editor shows as a thin white
            // border with rounded corners.
            var textEditorFrame = new Frame
            {
                Content = TextEditor,
                Padding = 2,
                CornerRadius = 5,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false
            };

            mainLayout.Children.Add(textEditorFrame);

            NextButton = new Button()
            {
                Text = GaltaNia.Resources.Global.Next,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            NextButton.Clicked += NextButtonClicked;

            mainContent.Children.Add(mainLayout);
            mainContent.Children.Add(NextButton);

            this.Content = mainContent;

        }

        void TextEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetButtonText(e.NewTextValue);
        }

        protected virtual async void NextButtonClicked(object sender, EventArgs e)
        {
            // The required check runs before the tap guard, so a rejected blank answer leaves the
            // guard unset and a later click with text still proceeds.
            if (PropertyName != null)
            {
                // Check and see if we can move on without an answer.
                if (IsRequired)
                {
                    // Validate the text isn't empty. If it's empty just cancel out of here
                    if (string.IsNullOrWhiteSpace(TextEditor.Text)) return;
                }

                if (_IsTapped)
                    return;
                else
                    _IsTapped = true;

                // Finished is raised before navigation starts, so handlers run while this page is
                // still the current step.
                Finished?.Invoke(this, e);
                await Wizard.NextAsync(this);
                // With no argument, the caller's member name is used as the property name in the
                // raised notification.
                OnPropertyChanged();
            }
        }

        protected override void OnAppearing()
        {
            _IsTapped = false;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection every time the page leaves the screen.
            GC.Collect();
        }
    }
}
