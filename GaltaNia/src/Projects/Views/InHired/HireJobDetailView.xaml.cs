/*
 * Shows a JobDetailModel through compiled XAML, binding the view's markup to the model passed to
 * the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Orders.ViewModel;

namespace GaltaNia.Projects.Views.InHired
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HireJobDetailView : ContentView
    {
        public JobDetailModel _Model { get; set; }
        public HireJobDetailView(JobDetailModel model)
        {
            InitializeComponent();
            _Model = model;
            // XAML bindings resolve against this same instance, which also stays reachable through
            // _Model.
            this.BindingContext = model;
        }
    }
}
