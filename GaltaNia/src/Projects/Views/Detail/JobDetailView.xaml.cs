/*
 * Shows a job detail model through data binding, and its edit button opens an edit page for that
 * same model.
 */
using System;
using GaltaNia.Data;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Projects;
using GaltaNia.Projects.Views.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JobDetailView : ContentView
	{
		/// <summary>
		/// Blocks repeat taps while a push is in progress, so only one edit page opens.
		/// </summary>
		bool _IsTapped;
		public JobDetailModel _Model { get; set; }

		public JobDetailView(JobDetailModel model)
		{
			InitializeComponent();
			BindingContext = model;

			_Model = model;
		}

		async void EditButton_Clicked(object sender, EventArgs e)
		{
			if (!_IsTapped)
			{
				_IsTapped = true;
				await Navigation.PushAsync(new EditJobDetailPage(_Model)).ContinueWith(x =>
				{
					// This is true for faulted or cancelled tasks too, so the flag always clears
					// once the push ends.
					if (x.IsCompleted)
					{
						_IsTapped = false;
					}
				});
			}
		}
	}
}
