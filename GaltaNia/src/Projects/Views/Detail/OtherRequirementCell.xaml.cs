/*
 * Xamarin.Forms view that shows one customer survey answer by binding its compiled XAML to the
 * model it is given.
 */
namespace GaltaNia.Projects.Views.Detail {

    using GaltaNia.Leads;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherRequirementCell: ContentView {
        readonly CustomerSurveyAnswerModel _Model;

        public OtherRequirementCell(CustomerSurveyAnswerModel model) {
            // Set before InitializeComponent, so elements created from the XAML inherit this model
            // as their binding context.
            BindingContext = model;
            _Model = model;
            InitializeComponent();
        }
    }
}
