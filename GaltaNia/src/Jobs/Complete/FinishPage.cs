/*
 * Shows the last step of a job-completion wizard: a finish image, a thank-you heading with a
 * description, and a finish button. Pressing the button submits the page's bound CompleteJobModel
 * to the jobs service, then asks the wizard to finish with this page. The base step page reaches
 * the progress bar through the overridden ProgressBar property.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using GaltaNia.Common;
using GaltaNia.Resources;

namespace GaltaNia.Jobs.Complete
{
	class FinishPage : StepPageBase
	{
		protected readonly ProgressBar WizardProgressBar;

		protected readonly Label ThankYouLabel;
		protected readonly Label ThankYouDescriptionLabel;
		protected readonly Button FinishButton;

		private static readonly Style _NextButtonStyle;
		private static readonly Style _QuestionLabelStyle;

		public EventHandler Finished { get; set; }

		/// <summary>
		/// ThankYou and ThankYouDescription only forward to the labels' Text, so they hold no state
		/// of their own and can be set at any time.
		/// </summary>
		public string ThankYou
		{
			get { return ThankYouLabel.Text; }
			set { ThankYouLabel.Text = value; }
		}

		public string ThankYouDescription
		{
			get { return ThankYouDescriptionLabel.Text; }
			set { ThankYouDescriptionLabel.Text = value; }
		}

		/// <summary>
		/// WizardProgressBar is created in the constructor but is not placed in Content here, so
		/// the base class decides where it appears.
		/// </summary>
		protected override ProgressBar ProgressBar
		{
			get { return WizardProgressBar; }
		}

		/// <summary>
		/// Both styles are looked up once per type from the application's resources, so those
		/// resources must be loaded before the first FinishPage is created.
		/// </summary>
		static FinishPage()
		{
			_NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
			_QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
		}

		public FinishPage()
		{
			ThankYouLabel = new Label
			{
				FontSize = 21,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = (Style)Application.Current.Resources["Heading"]
			};
			ThankYouDescriptionLabel = new Label
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center
			};
			FinishButton = new Button()
			{
				Text = Global.Finish,
				Style = _NextButtonStyle,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand
			};

			Content = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = 0,
				Children =
				{
					new StackLayout //header part
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Children =
						{
							new Image()
							{
								HorizontalOptions = LayoutOptions.CenterAndExpand,
								Source = "finish.png",
								VerticalOptions = LayoutOptions.CenterAndExpand

							},
							ThankYouLabel,
							ThankYouDescriptionLabel
						}
					},
					FinishButton
				}
			};

			FinishButton.Clicked += FinishButtonClicked;

			WizardProgressBar = new ProgressBar
			{
				MinimumHeightRequest = 1,
				Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : new Thickness(0, -6, 0, 0)
			};
		}
		private async void FinishButtonClicked(object sender, EventArgs e)
		{
			var cs = Registry.Get<IJobsService>();
			// The caller must set BindingContext to a CompleteJobModel; any other value makes
			// model null.
			var model = BindingContext as CompleteJobModel;
			// CompleteJob is awaited before FinishAsync, so the wizard closes only after the job
			// is submitted, and if CompleteJob throws, FinishAsync is never reached.
			await cs.CompleteJob(model);
			await Wizard.FinishAsync(this);
		}
	}
}
