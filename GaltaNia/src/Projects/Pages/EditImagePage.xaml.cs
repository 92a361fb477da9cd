using GaltaNia.Leads.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditImagePage : ContentPage
    {
        public ImageViewModel _Model { get; set; }
        public EditImagePage(ImageViewModel model)
        {
            InitializeComponent();

            _Model = model;

            // The Editor binds to Name on this model.
            BindingContext = _Model;
        }

		/// <summary>
		/// The editor's two-way binding to Name has already written the text into the model, so
		/// nothing is copied here before it is saved.
		/// </summary>
		private async void SaveButton_Clicked(object sender, EventArgs args)
		{
			if (!await Registry.Get<Leads.ILeadService>().EditImage(_Model))
			{
				await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ErrorTryAgain, GaltaNia.Resources.Global.Ok);
				return;
			}
			//Close Page
			await Navigation.PopAsync(true);

		}
	}
}
