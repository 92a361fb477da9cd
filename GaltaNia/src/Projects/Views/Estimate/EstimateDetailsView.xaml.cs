/*
 * Shows an estimate's details by binding the XAML-defined layout to the model passed in.
 */
using GaltaNia.Leads.ViewModel;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Estimate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimateDetailsView : ContentView
    {
        private readonly EstimateDetailModel _Model;
        public EstimateDetailsView(EstimateDetailModel model)
        {
            _Model = model;
            // Set before InitializeComponent, so the elements built from XAML inherit the model as
            // their binding context.
            BindingContext = model;
            InitializeComponent();
        }
    }
}
