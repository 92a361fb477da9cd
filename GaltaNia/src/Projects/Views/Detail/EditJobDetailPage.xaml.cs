/*
 * Edits a job detail model bound to the page, keeping the text it had on entry; saving sends the
 * model to the lead service, then broadcasts a message and closes the page, or shows an error
 * alert on failure.
 */
using System;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditJobDetailPage : ContentPage
	{
		public JobDetailModel _Model { get; set; }
		
		public string _OldDetails { get; set; }

		public EditJobDetailPage(JobDetailModel model)
		{
			InitializeComponent();
			_Model = model;
			// Read before the model becomes the binding context.
			_OldDetails = _Model.JobDetail;

			BindingContext = _Model;
		}

		/// <summary>
		/// Saves the edited description; the lead's detail page reloads on the message.
		/// </summary>
		async void OnSave(object sender, EventArgs e)
		{
			if (await Registry.Get<ILeadService>().EditJobDetal(_Model))
			{
				MessagingCenter.Send(this, "EditJobDetailPage");
				await Navigation.PopAsync();
			}
			else
			{
				// The page stays open so the user can save again.
				await DisplayAlert(Global.Error, Global.ErrorTryAgain, Global.Ok);
			}
		}
	}
}
