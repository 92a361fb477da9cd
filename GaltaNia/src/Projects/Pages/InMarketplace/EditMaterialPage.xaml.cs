using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Pages.InMarketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditMaterialPage : ContentPage
    {
        public MaterialDetailModel _Model { get; set; }
        public EditMaterialPage(MaterialDetailModel model)
        {
            InitializeComponent();
            this._Model = model;
            // The Editor binds Text to Description on this same instance, so edits land in the
            // caller's model as typed; saving sends that model.
            BindingContext = _Model;
        }
        async void OnSave(object sender, EventArgs e)
        {
            var confirm = await DisplayAlert("Alert", "Are you sure you want to save this material?", "Yes", "No");
            if (confirm)
            {
                // Declining the prompt keeps the page open; edits already sit in the model either
                // way. A saved edit reloads the detail page.
                if (!await Registry.Get<Leads.ILeadService>().EditMaterialDetail(_Model))
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.SomethingWentWrongCouldSave, GaltaNia.Resources.Global.Ok);
                    return;
                }
                MessagingCenter.Send(this, "EditMaterialPage");
                await Navigation.PopAsync();
            }
        }
    }
}
