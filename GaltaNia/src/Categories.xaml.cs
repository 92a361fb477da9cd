/*
 * Shows the program categories as a two-column grid of tiles and opens search or a category's
 * program view from them. OnAppearing loads the categories once per page instance through the
 * admin service, and BuildGrid turns them into tiles. A language-change message from Explore
 * relabels the page and rebuilds the grid from the cached array. Three flags stop repeated taps
 * from pushing the same page twice, and each appearance of the page resets them.
 */
using System;
using GaltaNia.Admin;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Categories : ContentPage
    {
        private bool _IsLoaded;
        /// <summary>
        /// Cached after the first successful load so that UpdateLanguage can rebuild the tiles
        /// without fetching again.
        /// </summary>
        private ProgramCategory[] _Categories;

        public bool IsSearchTapped { get; set; }
        public bool IsSearchTapGesture_Tapped { get; set; }
        public bool IsOnCategorySelected { get; set; }

        public Categories()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            var searchToolbarItem = new ToolbarItem
            {
                Text = GaltaNia.Resources.Global.Search,
                Icon = "search.png"
            };
            searchToolbarItem.Clicked += SearchToolbarItem_Clicked;
            ToolbarItems.Add(searchToolbarItem);
            var Tap = new TapGestureRecognizer();
            Tap.Tapped += SearchTapGesture_Tapped;
            SearchBottomButton.GestureRecognizers.Add(Tap);
            Title = GaltaNia.Resources.Global.Programs;
            // Explore sends this message when the language changes, and UpdateLanguage runs in
            // response.
            MessagingCenter.Subscribe<Explore>(this, "event.system.languagechanged", UpdateLanguage);
        }

        private void UpdateLanguage(Page obj)
        {
            Title = GaltaNia.Resources.Global.Programs;
            BrowseLabel.Text = GaltaNia.Resources.Global.BrowserAllOfOurServicesByCategory;
            SearchBottomButton.Text = GaltaNia.Resources.Global.SearchAllServices;
            DontSeeWhatYouAreLookingFor.Text = GaltaNia.Resources.Global.DontSeeWhatYouAreLookingFor;

            // Nothing is rebuilt before the first load, because the cache is still null then.
            if (_Categories != null)
            {
                BuildGrid(_Categories);
            }
        }

        protected override void OnAppearing()
        {
            IsSearchTapped = false;
            IsSearchTapGesture_Tapped = false;
            IsOnCategorySelected = false;
            // The flag is set before GetData runs, so the fetch is attempted at most once per page
            // instance, even if the device was offline that time.
            if (!_IsLoaded)
            {
                _IsLoaded = true;
                GetData();
            }
            base.OnAppearing();
        }

        private async void SearchTapGesture_Tapped(object sender, EventArgs e)
        {
            if (!IsSearchTapGesture_Tapped)
            {
                IsSearchTapGesture_Tapped = true;
                await Navigation.PushModalAsync(new NavigationPage(new Search()));
            }
        }

        /// <summary>
        /// Declared async void, so it runs without being awaited and OnAppearing carries on at
        /// once.
        /// </summary>
        private async void GetData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert(GaltaNia.Resources.Global.NoInternetConnection, GaltaNia.Resources.Global.ConnectToInternet, GaltaNia.Resources.Global.OK, GaltaNia.Resources.Global.Exit);
            }
            else
            {
                // The categories come from the home data Explore syncs.
                var categories = Registry.Get<IAdminService>().GetCategories();
                BuildGrid(categories);
                _Categories = categories;
            }
        }

        private void BuildGrid(ProgramCategory[] categories)
        {
            // Old tiles and rows are cleared first, so a language change rebuilds the grid instead
            // of adding to it.
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            var count = 0;
            var rows = 0;
            MainGrid.RowDefinitions.Add(new RowDefinition());
            for (int i = 0; i < categories.Length; i++)
            {
                // Two tiles per row. With 5 categories, the tiles go to (0,0), (1,0), (0,1), (1,1)
                // and (0,2), which gives three rows and leaves one tile alone in the last row.
                if (count == 2)
                {
                    rows += 1;
                    count = 0;
                    MainGrid.RowDefinitions.Add(new RowDefinition());
                }
                var c = categories[i];
                var tile = new LargeTile
                {
                    Text = GaltaNia.Resources.Language.IsEnglish() ? c.Name : c.UrduName,
                    ImageSource = Source(c.TileFilePath),
                    DataItem = c,
                    OnTapped = OnCategorySelected
                };
                MainGrid.Children.Add(tile, count, rows);
                count++;
            }
        }

        private void OnCategorySelected(LargeTile sender, object e)
        {
            if (!IsOnCategorySelected)
            {
                // Stays true until OnAppearing runs again, so further taps are ignored while the
                // program view is being pushed or shown.
                IsOnCategorySelected = true;
                // The tile hands back its DataItem, which BuildGrid set to the category.
                var category = (ProgramCategory)e;
                Navigation.PushAsync(new ProgramView(category));
            }
        }

        private async void SearchToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!IsSearchTapped)
            {
                IsSearchTapped = true;
                await Navigation.PushModalAsync(new NavigationPage(new Search()));
            }
        }

        private ImageSource Source(string name)
        {
            // A null or empty path builds no URI. Otherwise the path is joined straight onto
            // AppSettings.ImagePath with no separator in between.
            if (!string.IsNullOrEmpty(name))
            {
                return ImageSource.FromUri(new Uri(string.Format("{0}{1}", AppSettings.ImagePath, name)));
            }

            return string.Empty;
        }
    }
}
