/*
 * Compiled XAML view that displays an estimate summary by binding its controls to the model passed
 * into the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Views.Estimate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimateSummaryView : ContentView
    {
        public EstimateSummaryModel _Model { get; set; }

        public EstimateSummaryView(EstimateSummaryModel model)
        {
            InitializeComponent();

            _Model = model;

            // Assigned after InitializeComponent so the bindings declared in the XAML resolve
            // against this model.
            BindingContext = model;
        }
    }
}
