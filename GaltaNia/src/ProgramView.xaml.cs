/*
 * Builds a page that lists one category's programs, each as a heading over a horizontally
 * scrolling row of tiles for its sub-programs. The constructor loads and lays out all data at once
 * through BindData. Tapping a tile opens a ContactDecision page modally, and the search toolbar
 * item or bottom button opens Search modally. Three boolean flags stop repeated taps from pushing
 * the same modal page twice, and OnAppearing clears them each time the page shows again.
 */
namespace GaltaNia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using GaltaNia.Admin;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramView : ContentPage
    {
        /// <summary>
        /// Supplies the Id used to load programs and the Name or UrduName shown in the welcome
        /// text; the constructor sets it before BindData reads it.
        /// </summary>
        public ProgramCategory Category { get; set; }
        /// <summary>
        /// Each flag is set to true when its handler starts a modal push, so further taps do
        /// nothing until OnAppearing resets it.
        /// </summary>
        public bool IsSearchToolbarItem_Clicked { get; set; }
        public bool IsSearchTapGesture_Tapped { get; set; }
        public bool IsOnSubProgramSelected { get; set; }

        /// <summary>
        /// Set by BindData to the number of loaded programs.
        /// </summary>
        private int _TotalProgramCount { get; set; }
        private int _LoadProgramCount { get; set; }
        /// <summary>
        /// _Skip and _Take define the window the paged BindPrograms overload renders; with the
        /// constructor's 0 and 5 and twelve programs, that is the first five.
        /// </summary>
        private int _Skip { get; set; }
        private int _Take { get; set; }
        /// <summary>
        /// The category's programs ordered by SortingOrder; both BindPrograms overloads read from
        /// it.
        /// </summary>
        List<ProgramViewModel> AllPrograms { get; set; }
        /// <summary>
        /// Receives the Id of each program as its block is added to the layout.
        /// </summary>
        List<Guid> guids { get; set; }
        public ProgramView(ProgramCategory category)
        {
            Category = category;
            // Must run before the XAML-named elements below are used, since it creates
            // WelcomeLabel, SearchBottomButton, groupStack and ServicesStack.
            InitializeComponent();

            guids = new List<Guid>();
            _Skip = 0;
            _Take = 5;

            // The category name, English or Urdu by the current language, goes before the
            // localized resource text.
            WelcomeLabel.Text = String.Format("{0} " + GaltaNia.Resources.Global.ServicesInYourArea, GaltaNia.Resources.Language.IsEnglish() ? category.Name : category.UrduName);

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                // The English Name is used here whatever the language setting.
                Title = category.Name;
            }

            var searchToolBarItem = new ToolbarItem
            {
                Text = GaltaNia.Resources.Global.Search,
                Icon = "search.png"
            };
            searchToolBarItem.Clicked += SearchToolbarItem_Clicked;
            ToolbarItems.Add(searchToolBarItem);

            var tappedGesture = new TapGestureRecognizer();
            tappedGesture.Tapped += SearchTapGesture_Tapped;
            SearchBottomButton.GestureRecognizers.Add(tappedGesture);

            // Runs synchronously, so the page is filled before it first appears.
            BindData();

        }

        /// <summary>
        /// Also runs when a modal page pushed from here is dismissed, which re-enables all three
        /// navigation guards.
        /// </summary>
        protected override void OnAppearing()
        {
            IsSearchToolbarItem_Clicked = false;
            IsSearchTapGesture_Tapped = false;
            IsOnSubProgramSelected = false;
        }

        private async void SearchToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The toolbar item and the bottom button have separate flags, so each can open its own
            // Search page once before the page reappears.
            if (!IsSearchToolbarItem_Clicked)
            {
                IsSearchToolbarItem_Clicked = true;
                await Navigation.PushModalAsync(new NavigationPage(new Search()));
            }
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
        /// Fetches, sorts and counts the programs, then rebuilds the layout and makes the services
        /// section visible.
        /// </summary>
        private void BindData()
        {
            var svc = Registry.Get<IAdminService>();
            AllPrograms = svc.GetProgramsDataForList(Category.Id).OrderBy(x => x.SortingOrder).ToList();
            _TotalProgramCount = AllPrograms.Count();
            // Clearing first means calling BindData again replaces the program blocks rather than
            // appending duplicates.
            groupStack.Children.Clear();
            BindPrograms();
            ServicesStack.IsVisible = true;
        }

        private void BindPrograms()
        {
            // Every program in AllPrograms gets a block: a heading label, then a horizontal
            // ScrollView wrapping a horizontal stack of tiles.
            foreach (var program in AllPrograms)
            {
                var SubGroupStack = new StackLayout
                {
                    Spacing = 20,
                    Margin = new Thickness(0, 10, 0, 0)
                };
                var lblProgramName = new Label
                {
                    Text = GaltaNia.Resources.Language.IsEnglish() ? program.Name : program.UrduName,
                    Style = Application.Current.Resources["SubHeading"] as Style,
                    FontSize = 18
                };

                SubGroupStack.Children.Add(lblProgramName);

                var mainSV = new ScrollView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = ScrollOrientation.Horizontal
                };
                var subprogramStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20
                };

                // Tiles appear left to right in SortingOrder.
                foreach (var subProgram in program.SubPrograms.OrderBy(x => x.SortingOrder))
                {
                    var customTile = new Tile
                    {

                        Text = GaltaNia.Resources.Language.IsEnglish() ? subProgram.Name : subProgram.UrduName,
                        ImageSource = subProgram.Image,
                        ProgramCode = subProgram.Code,
                        DataItem = subProgram,
                        OnTapped = OnSubProgramSelected
                    };
                    subprogramStack.Children.Add(customTile);

                }

                mainSV.Content = subprogramStack;
                SubGroupStack.Children.Add(mainSV);

                groupStack.Children.Add(SubGroupStack);
                guids.Add(program.Id);
                if (guids.Contains(program.Id))
                {
                    var programToRemove = AllPrograms.Where(x => x.Id == program.Id).ToList();
                }
            }


        }

        /// <summary>
        /// Builds the same blocks as the other overload, but only for the programs in the window
        /// set by the _Skip and _Take fields.
        /// </summary>
        private void BindPrograms(int skip, int take)
        {
            foreach (var program in AllPrograms.Skip(_Skip).Take(_Take))
            {
                var SubGroupStack = new StackLayout
                {
                    Spacing = 20,
                    Margin = new Thickness(0, 10, 0, 0)
                };
                var lblProgramName = new Label
                {
                    Text = GaltaNia.Resources.Language.IsEnglish() ? program.Name : program.UrduName,
                    Style = Application.Current.Resources["SubHeading"] as Style,
                    FontSize = 18
                };


                SubGroupStack.Children.Add(lblProgramName);

                var mainSV = new ScrollView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = ScrollOrientation.Horizontal
                };
                var subprogramStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 20
                };

                foreach (var subProgram in program.SubPrograms.OrderBy(x => x.SortingOrder))
                {
                    var customTile = new Tile
                    {

                        Text = GaltaNia.Resources.Language.IsEnglish() ? subProgram.Name : subProgram.UrduName,
                        ImageSource = subProgram.Image,
                        ProgramCode = subProgram.Code,
                        DataItem = subProgram,
                        OnTapped = OnSubProgramSelected
                    };
                    subprogramStack.Children.Add(customTile);

                }

                mainSV.Content = subprogramStack;
                SubGroupStack.Children.Add(mainSV);



                groupStack.Children.Add(SubGroupStack);
                guids.Add(program.Id);
                if (guids.Contains(program.Id))
                {
                    var programToRemove = AllPrograms.Where(x => x.Id == program.Id).ToList();
                }
            }
        }


        private async void OnSubProgramSelected(Tile sender, object e)
        {
            // If e is not a SubProgramViewListModel, the flag still stays set, so later taps are
            // ignored until OnAppearing runs.
            if (!IsOnSubProgramSelected)
            {
                IsOnSubProgramSelected = true;
                if (e is SubProgramViewListModel program)
                {
                    await ContactDecisionAsync(program.Id, program.ProgramId, program.ShowQuantityStep);
                }
            }
        }

        async Task ContactDecisionAsync(Guid subProgramId, Guid programId, bool showQuantityStep)
        {
            // This repeats the guard so any other caller of this method also blocks a second tap
            // while the choice page is being pushed.
            IsOnSubProgramSelected = true;
            // Wraps ContactDecision in a NavigationPage so the modal has its own navigation bar,
            // passing the sub-program Id, its parent program Id and the quantity-step flag.
            await Navigation.PushModalAsync(new NavigationPage(new ContactDecision(subProgramId, programId, showQuantityStep)));
        }

        /// <summary>
        /// The handler body is empty, so scrolling changes nothing on the page.
        /// </summary>
        private async void MainScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
        }

    }
}
