/*
 * Shows the services that are not yet selected as checkbox tiles, grouped under headings, in a
 * modal page. The constructor builds the tiles from the passed list and subscribes to tile check
 * messages. The Next button notifies listeners through NewServicesAdded and then closes the modal.
 * The passed list is kept whole and is also the binding context.
 */
using GaltaNia.Controls;
using GaltaNia.Helpers;
using GaltaNia.Orders;
using GaltaNia.Resources;
using Newtonsoft.Json;
using Syncfusion.SfRating.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddServices : ContentPage
    {
        /// <summary>
        /// Guards against re-entry while a save is awaiting; it is reset after each attempt so the
        /// button works again.
        /// </summary>
        bool isSaveClicked = false;

        /// <summary>
        /// Holds whichever value the most recent "TileChecked" message carried, from any tile, not
        /// a per-tile state.
        /// </summary>
        public bool _IsTileChecked { get; set; }

        public event EventHandler NewServicesAdded;

        public List<ServiceModel> _Data { get; set; }

        public Guid SubProgramId { get; set; }

        public AddServices(List<ServiceModel> data)
        {
            InitializeComponent();

            _Data = data;

            BindingContext = data;

            GetServiceHeading(this.SubProgramId);

            // Already selected services are filtered out, so only services that can still be added
            // get tiles.
            TransformData(data.Where(x => !x.IsSelected).ToList());

            MessagingCenter.Subscribe<CheckBoxTile, bool>(this, "TileChecked", TileChecked);

        }

        /// <summary>
        /// Shows the sub-program's services heading above the tiles, when it has one.
        /// </summary>
        private void GetServiceHeading(Guid subProgramId)
        {
            // If the service returns no heading, the null-conditional leaves the text null and the
            // label is hidden on the next line.
            lblServiceHeading.Text = Registry.Get<IOrderService>().GetServiceHeading(subProgramId)?.ServicesHeading;
            lblServiceHeading.IsVisible = !string.IsNullOrWhiteSpace(lblServiceHeading.Text);
        }

        private void TileChecked(CheckBoxTile arg1, bool arg)
        {
            this._IsTileChecked = arg;
        }

        private void TransformData(List<ServiceModel> data)
        {
            isSaveClicked = false;
            // Clearing first lets a rebuild replace the tiles instead of appending duplicates.
            ServiceStack.Children.Clear();
            if (data != null)
            {
                if (data.Count() > 0)
                {
                    // Groups are ordered by name and tiles by SortingOrder. For example, groups
                    // "B" and "A" render as heading A with its tiles, then heading B with its
                    // tiles.
                    foreach (var items in data.GroupBy(c => c.GroupName).OrderBy(c => c.Key))
                    {
                        ServiceStack.Children.Add(new Label()
                        {
                            Text = items.Key,
                            FontSize = 21,
                            Margin = new Thickness(0, 10, 0, 10),
                            TextColor = (Color)Application.Current.Resources["Primary"],
                            LineBreakMode = LineBreakMode.WordWrap,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        });

                        foreach (var item in items.OrderBy(c => c.SortingOrder))
                        {
                            ServiceStack.Children.Add(new CheckBoxTile(item) { VerticalOptions = LayoutOptions.StartAndExpand });
                        }
                    }
                }
            }
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (!isSaveClicked)
            {
                //Save button clicked
                isSaveClicked = true;

                // The tiles have already marked the services they select; a short pause before
                // notifying the caller and closing the modal.
                await Task.Delay(100);

                // Raised with a null sender, so handlers can't rely on sender to identify the
                // page.
                NewServicesAdded?.Invoke(null, EventArgs.Empty);

                await Navigation.PopModalAsync();

                OnDisappearing();

                isSaveClicked = false;
            }
        }
        /// <summary>
        /// The override has an empty body, so the explicit call after closing does nothing.
        /// </summary>
        protected override void OnDisappearing()
        {

        }

    }
}
