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
		/// Saving is only a modal pop; the editor's two-way binding to Name has already written the
		/// text into the model, so nothing is copied here.
		/// </summary>
		private async void SaveButton_Clicked(object sender, EventArgs args)
		{
			//Close Page
			await Navigation.PopModalAsync(true);

		}
	}
}
