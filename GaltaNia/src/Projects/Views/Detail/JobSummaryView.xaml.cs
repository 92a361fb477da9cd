/*
 * Shows a job summary bound to its model and opens a payment type editor, ignoring repeat taps
 * until navigation finishes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSummaryView : ContentView
    {
        /// <summary>
        /// Blocks further clicks while a push is pending.
        /// </summary>
        bool _IsTapped;
        public JobSummaryModel _Model { get; set; }
        public JobSummaryView(JobSummaryModel model)
        {
            InitializeComponent();
            _Model = model;
            BindingContext = model;
        }
        private void EditButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                Navigation.PushAsync(new Pages.EditPaymentTypePage(_Model)).ContinueWith((x) =>
                {
                    // IsCompleted also holds for faulted or cancelled tasks, so the guard resets
                    // whenever the push ends.
                    if (x.IsCompleted)
                        _IsTapped = false;
                });
            }
        }
    }
}
