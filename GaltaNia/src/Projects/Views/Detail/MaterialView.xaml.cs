/*
 * Shows a lead's material requirements and opens an editor for them. The constructor binds the
 * given model and builds one RequirementCell per item in its Data. If Data is empty, a "Material
 * not specified." label is shown instead. The edit button pushes an EditMaterialPage seeded with
 * the lead id, and a flag blocks repeat taps while that push is running.
 */
using GaltaNia.Leads.ViewModel;
using GaltaNia.Projects.Pages.InMarketplace;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialView : ContentView
    {
        /// <summary>
        /// Set on the first edit tap and cleared once the push finishes, so quick repeat taps don't
        /// push extra pages.
        /// </summary>
        private bool _IsTapped = false;
        public MaterialView(MaterialDetailModel model)
        {
            InitializeComponent();
            _Model = model;
            this.BindingContext = _Model;

            BuildCells(model.Data);

        }

        public MaterialDetailModel _Model { get; set; }

        public void BuildCells(IEnumerable<GaltaNia.Leads.CustomerLeadRequirementlModel> data)
        {
            // Clearing first means calling this again replaces the cells instead of appending to
            // them.
            this.MainStack.Children.Clear();
            if (data.Count() > 0)
            {
                foreach (var d in data)
                {
                    this.MainStack.Children.Add(new RequirementCell(d));
                }
            }
            else
            {
                this.MainStack.Children.Add(new Label()
                {
                    Text = "Material not specified.",
                    BackgroundColor = Color.Transparent
                });
            }
        }

        async void EditButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                if (_Model.Data.Count > 0)
                {
                    // Only the first item's Name is passed on as the description, even when Data
                    // holds several items.
                    var param = new MaterialDetailModel { Description = _Model.Data[0].Name, LeadId = _Model.LeadId };
                    // IsCompleted is true for any finished task, so the flag resets when the push
                    // ends, not when the edit page is closed.
                    await Navigation.PushAsync(new EditMaterialPage(param)).ContinueWith((x) =>
                    {
                        if (x.IsCompleted)
                        {
                            _IsTapped = false;
                        }
                    });
                }
                else
                {
                    // With no items, the editor opens with an empty description for the same lead.
                    var param = new MaterialDetailModel { Description = "", LeadId = _Model.LeadId };
                    await Navigation.PushAsync(new EditMaterialPage(param)).ContinueWith((x) =>
                    {
                        if (x.IsCompleted)
                        {
                            _IsTapped = false;
                        }
                    });
                }
            }
        }
    }
}
