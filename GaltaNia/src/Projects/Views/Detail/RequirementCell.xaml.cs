/*
 * Displays one customer lead requirement in Xamarin.Forms, with the model passed to the
 * constructor serving as the binding context.
 */
using GaltaNia.Leads;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequirementCell : ContentView
    {
        readonly CustomerLeadRequirementlModel _Model;

        /// <summary>
        /// Constructer of a cell
        /// </summary>
        public RequirementCell(CustomerLeadRequirementlModel model)
        {
            this.BindingContext = model;
            _Model = model;           
            // Loads the compiled XAML layout after the model is set as the binding context.
            InitializeComponent();
        }

    }
}
