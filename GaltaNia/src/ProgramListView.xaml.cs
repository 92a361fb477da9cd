/*
 * Shows the sub-programs of one category as grouped list entries and narrows them by the search
 * box text. The constructor loads the category's groups from the registered admin service into
 * DataSource and binds them. Each text change rebinds the list to a filtered copy of that full
 * set. Tapping an entry opens the crew list for that sub-program.
 */
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using GaltaNia;
using GaltaNia.Admin;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramListView : ContentPage
    {

        public ProgramCategory Category { get; set; }

        /// <summary>
        /// Holds the complete unfiltered groups, so every search starts over from all data rather
        /// than from the previous result.
        /// </summary>
        private ObservableCollection<GroupedSubProgramModel> DataSource { get; set; }



        public ProgramListView(ProgramCategory category)
        {
            Category = category;
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                this.Title = category.Name;
            }

            // Must come after the Category assignment, since BindData reads Category.Id.
            BindData();

            this.SearchEntry.TextChanged += SearchEntry_TextChanged;
            this.ResultsListView.ItemTapped += ResultsListView_ItemTapped;


        }

        private void ResultsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on any other item type give null and are ignored.
            var item = e.Item as SubProgramListModel;

            if (item != null)
                Navigation.PushAsync(new ListCrew(item.Id,item.ProgramId));
        }

        private void BindData()
        {
            var adminService = Registry.Get<IAdminService>();
            DataSource = adminService.GetProgramDataForList(Category.Id);

            this.ResultsListView.ItemsSource = DataSource;
        }

        /// <summary>
        /// Binds a fixed array, so while a search is applied the list no longer reflects later
        /// changes to DataSource.
        /// </summary>
        void SearchEntry_TextChanged(object sender, TextChangedEventArgs e) => this.ResultsListView.ItemsSource = SearchDataSource(e.NewTextValue);

        /// <summary>
        /// Matches a group when any of its sub-programs' names contains the term ignoring case. An
        /// empty term matches every group that has a sub-program. Groups are kept or dropped
        /// whole, never trimmed to the matching entries.
        /// </summary>
        GroupedSubProgramModel[] SearchDataSource(string searchTerm) => (from dataGroup in DataSource
                                                                         where dataGroup.Any(c => c.Name.ToLowerInvariant().Contains(searchTerm.ToLowerInvariant()))
                                                                         select dataGroup).ToArray();
    }
}
