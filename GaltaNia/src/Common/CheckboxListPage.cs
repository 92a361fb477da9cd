/*
 * Builds a wizard step that asks one question and lets the user tick several answers from
 * DataSource, with a progress bar on top and a Next button at the bottom. PropertyName binds the
 * ticked values two-way to a path on the page's BindingContext, which AsyncWizard sets to its
 * model when the page has none. Pressing Next hands control back to the wizard, which pushes the
 * following page.
 */
using GaltaNia.Controls;
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class CheckboxListPage : StepPageBase
	{

		#region Statics

		private static readonly Style _NextButtonStyle;
		private static readonly Style _QuestionLabelStyle;

		/// <summary>
		/// Static, so every CheckboxListPage shares one value, and setting IsQuestionRequired on
		/// one page changes it for all of them.
		/// </summary>
		private static bool _IsQuestionRequired;
		#endregion
		private string _PropertyName = string.Empty;

		#region Constructors
		/// <summary>
		/// Runs once, before the first page of this type is built. Application.Current must already
		/// exist, and its resources must hold both style keys.
		/// </summary>
		static CheckboxListPage()
		{
			_NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
			_QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
		}

		public CheckboxListPage() : base()
		{
			var stackLayout = new StackLayout();
            Xamarin.Forms.CompressedLayout.SetIsHeadless(stackLayout, true);

            // Wizard progress bar 
            WizardProgressBar = new ProgressBar
			{
				MinimumHeightRequest = 1,
				Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0)
			};


			var stListquestion = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

            Xamarin.Forms.CompressedLayout.SetIsHeadless(stackLayout, true);
            // Question
            QuestionLabel = new Label
			{
				Style = _QuestionLabelStyle,
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = (Color)Application.Current.Resources["Primary"]
			};

			DescriptionLabel = new Label
			{
				Style = _QuestionLabelStyle,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.DimGray
			};

			CheckboxList = new CheckboxList()
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = Color.Red
			};

			stListquestion.Children.Add(QuestionLabel);
			// The description label is always added; it is shown only while Description has text.
			DescriptionLabel.IsVisible = !string.IsNullOrEmpty(Description);
			stListquestion.Children.Add(DescriptionLabel);
		
			stListquestion.Children.Add(CheckboxList);

            // Next button
            NextButton = new Button
			{
				Text = Global.Next,
				Style = _NextButtonStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
			};



			NextButton.Clicked += NextButtonClicked;

			// Add our controls to the StackLayout
			stackLayout.Children.Add(WizardProgressBar);

            // Only the question, the description and the checkbox list scroll. The progress bar
            // and the Next button sit outside the scroll view, fixed above and below it.
            var scrollView = new ScrollView();
            scrollView.Content = stListquestion;
			stackLayout.Children.Add(scrollView);
			stackLayout.Children.Add(NextButton);

			Content = stackLayout;
		}
		#endregion

		protected readonly ProgressBar WizardProgressBar;
		protected readonly Label QuestionLabel;
		protected readonly Label DescriptionLabel;
		protected readonly CheckboxList CheckboxList;

		protected readonly Button NextButton;

		public DropDownItem[] DataSource
		{
			// Each read copies the list's items into a new array.
			get { return CheckboxList.DataSource.ToArray(); }
			set
			{
				CheckboxList.DataSource = value;
			}
		}

		public string PropertyName
		{
			get { return _PropertyName; }
			set
			{
				_PropertyName = value;
				// The value is a binding path into BindingContext. Two-way mode writes the user's
				// ticks back to that model property.
				CheckboxList.SetBinding(CheckboxList.SelectedValuesProperty, value, BindingMode.TwoWay);
			}
		}

		public string Question
		{
			get { return QuestionLabel.Text; }
			set { QuestionLabel.Text = value; }
		}

		public string Description
		{
			get { return DescriptionLabel.Text; }
			set { DescriptionLabel.Text = value; DescriptionLabel.IsVisible = !string.IsNullOrEmpty(value); }
		}

		public bool IsQuestionRequired
		{
			get { return _IsQuestionRequired; }
			set { _IsQuestionRequired = value; }
		}

		/// <summary>
		/// Hands the base class the bar built in the constructor, so it works with the same control
		/// shown on the page.
		/// </summary>
		protected override ProgressBar ProgressBar
		{
			get { return WizardProgressBar; }
		}

		#region Methods

		/// <summary>
		/// NextAsync pushes the page that sits one position after this page in the wizard's page
		/// array, or closes the wizard when its progress has reached the end.
		/// </summary>
		private async void NextButtonClicked(object sender, EventArgs e)
		{
			await this.Wizard.NextAsync(this);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Re-enabled each time the page shows, including when the user comes back to it.
			NextButton.IsEnabled = true;
		}
		#endregion

	}
}
