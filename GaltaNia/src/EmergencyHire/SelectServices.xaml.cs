using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNia.Common;
using GaltaNia.Controls;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.EmergencyHire
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectServices : StepPageBase
    {
        private bool IsLoaded { get; set; } = false;

        public SelectServices()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A list already on the model is reused, so a later appearance keeps the same
            // ServiceModel instances and their IsSelected flags. The model starts with an empty
            // list, which counts as none.
            var itemSource = (base.BindingContext as SaveOrderModel)?.ServiceList;
            if (itemSource == null || itemSource.Count == 0)
            {
                var service = Registry.Get<IOrderService>();
                if (Services == null)
                    Services = await service.GetSubprogramServices((base.BindingContext as SaveOrderModel).SubProgramId);
                TransformData(Services);
            }
            else
                TransformData(itemSource);

            var model = base.BindingContext as SaveOrderModel;
            if (model != null)
            {
                //iterate over the selected service

                string selectedServices = model.SelectedService;
                if (!string.IsNullOrEmpty(selectedServices))
                {
                    string[] serviceIds = selectedServices.Split(',');
                    foreach (var id in serviceIds)
                    {
                        // Entries are expected to be GUID text; Guid.Parse throws on anything
                        // else, and empty GUIDs are ignored.
                        Guid serviceId = Guid.Parse(id);
                        if (serviceId.Equals(Guid.Empty) == false)
                        {
                            // Tiles are found by the Id of their ServiceModel binding context; an
                            // id with no matching tile is skipped, and a tile still selected stays so.
                            var tile = ServiceStack.Children.FirstOrDefault(child => child.BindingContext != null && (child.BindingContext as ServiceModel)?.Id.Equals(serviceId) == true) as CheckBoxTile;
                            if (tile != null && !((ServiceModel)tile.BindingContext).IsSelected)
                            {
                                // This must run after TransformData has rebuilt every tile,
                                // because the lookup searches ServiceStack.Children.
                                tile.ToggleSelection(); //be aware this method should be called after all the elements has been added into the tree to avoid manny null referenence.
                            }
                        }
                    }
                }
            }
        }
        private void TransformData(List<ServiceModel> data)
        {
            // Clear first, or each appearance would add the tiles again.
            ServiceStack.Children.Clear();
            if (data != null && data.Count() > 0)
            {
                var model = base.BindingContext as SaveOrderModel;
                // The model keeps the shown list, which NextButton_Clicked reads selections from.
                model.ServiceList = data;
                // Groups are ordered by name and services within a group by SortingOrder; groups
                // with no name get no header.
                foreach (var val in model.ServiceList.GroupBy(c => c.GroupName).OrderBy(c => c.Key))
                {
                    //if there is more than one element from the same category we need to group them. 
                    if (!string.IsNullOrEmpty(val.Key))
                    {
                        ServiceStack.Children.Add(
                            new Label()
                            {
                                Text = val.Key,
                                FontSize = 21,
                                Margin = new Thickness(0, 5, 0, 10),
                                TextColor = Color.Black,
                                LineBreakMode = LineBreakMode.WordWrap,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand
                            });
                    }

                    //The following code will work for all the services itself it is either first or part of group.
                    foreach (var service in val.OrderBy(c => c.SortingOrder))
                    {
                        ServiceStack.Children.Add(new CheckBoxTile(service));
                    }
                }
            }
        }
        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }
        public List<ServiceModel> Services { get; internal set; }
        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (Wizard != null)
            {
                var model = this.BindingContext as SaveOrderModel;
                var lstErrors = new List<string>();
                // With an empty service list the check is skipped, so the step can advance with
                // nothing selected.
                if (model.ServiceList.Count > 0)
                {
                    if (!model.ServiceList.Any(x => x.IsSelected))
                        lstErrors.Add(Global.PleaseSelectAtleastOneService);
                }
                if (lstErrors.Count > 0)
                    await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, lstErrors), Global.Ok);
                else
                {
                    if (model != null)
                    {
                        //get all the selected services here
                        var _SelectedServices = model.ServiceList.Where(x => x.IsSelected).Select(s => s.Id).ToArray();
                        // This is the comma-joined format that OnAppearing splits when the page is
                        // shown again, e.g. two picked services give "id1,id2".
                        model.SelectedService = string.Join(",", _SelectedServices);
                    }
                    await Wizard.NextAsync(this);
                }
            }
        }
        public void Cancel_Clicked()
        {
            if (Wizard != null)
                Wizard.Cancel(this);
        }
    }
}
