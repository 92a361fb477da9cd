/*
 * Shows a HireViewModel-bound view whose cancel handler opens a ProjectDetailTabbed page for the
 * stored lead and order.
 */
using System;
using GaltaNia.Leads.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Cancel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelView : ContentView
    {
        /// <summary>
        /// The caller sets both ids before OnCancelTap runs, which passes them on unchanged.
        /// </summary>
        public Guid LeadId { get; set; }

        public Guid OrderId { get; set; }

        public CancelView(HireViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        void OnCancelTap()
        {
            // The page gets the Cancel resource text and null.
            Navigation.PushAsync(new ProjectDetailTabbed(LeadId, OrderId, GaltaNia.Resources.Global.Cancel, null));
        }
    }
}
