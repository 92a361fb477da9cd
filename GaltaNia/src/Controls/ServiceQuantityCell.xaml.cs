/*
 * Shows one service model through XAML data binding, and its remove button passes this cell and
 * its model to a callback from whoever created it, so that caller decides how to remove it.
 */
using GaltaNia.Orders;
using Syncfusion.SfRating.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceQuantityCell : ContentView
    {
        readonly ServiceModel Model;

        readonly Action<ServiceQuantityCell, ServiceModel> OnRemove;

        public ServiceQuantityCell(ServiceModel serviceModel, Action<ServiceQuantityCell, ServiceModel> onRemove)
        {
            Model = serviceModel;

            OnRemove = onRemove;

            // Controls built by InitializeComponent inherit this binding context, so their
            // bindings read from the service model.
            BindingContext = serviceModel;
            
            InitializeComponent();
        }

        private void RemoveButton_Clicked(object sender, EventArgs e)
        {
            // If no callback was given, the click does nothing.
            OnRemove?.Invoke(this, Model);
        }
    }
}
