/*
 * Shows a labour detail by binding the given model and filling MainStack with one RequirementCell
 * per entry in its Data. The edit button opens an edit page for the same model, and a flag ignores
 * further taps until that navigation finishes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabourDetailView : ContentView
    {
        public LaborDetailModel _Model { get; set; }

        bool _IsTapped;
        public LabourDetailView(LaborDetailModel model)
        {
            InitializeComponent();
            BindingContext = model;
            _Model = model;

            BuildCells(model.Data);
        }

        public void BuildCells(IEnumerable<CustomerLeadRequirementlModel> data)
        {
            // Clearing first makes a repeat call replace the cells rather than append to them.
            MainStack.Children.Clear();
            foreach (var d in data)
            {
                MainStack.Children.Add(new RequirementCell(d));
            }
        }

        void EditButton_Clicked(object sender, EventArgs e)
        {
            // Blocks double taps from pushing a second edit page.
            if (!_IsTapped)
            {
                _IsTapped = true;
                Navigation.PushAsync(new Pages.EditServicePage(_Model)).ContinueWith(x =>
                {
                    // IsCompleted is also true for faulted or cancelled tasks, so the flag is
                    // reset however the push ends.
                    if (x.IsCompleted)
                        _IsTapped = false;
                });
            }
        }
    }
}
