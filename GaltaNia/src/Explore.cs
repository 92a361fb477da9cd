/*
 * Builds the Explore home screen and routes taps and opened push notifications to other pages. On
 * its first appearance the page syncs home data through the admin service, then builds one row of
 * horizontally scrolling tiles per featured program and a four-column grid of category tiles. The
 * synced model and categories are cached, so the language toggle can rebuild both sections from
 * the cache without another sync. Boolean flags block double navigation from repeated taps, and
 * OnAppearing resets them. Opened notifications arrive through MessagingCenter and push a project
 * detail page chosen by the event name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Admin;
using GaltaNia.Controls;
using GaltaNia.Projects;
using Plugin.AzurePushNotification.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Explore : ContentPage
	{
		/// <summary>
		/// Set on the first OnAppearing so the badge clear and the data fetch happen once per page
		/// instance.
		/// </summary>
		private bool _IsLoaded = false;

		/// <summary>
		/// Null until GetData's sync succeeds; UpdateLanguage only checks this field before
		/// redrawing both sections.
		/// </summary>
		private MobileHomeModel _Data;
		private ProgramCategory[] _Categories;

		/// <summary>
		/// Reassigned for every featured program, so after a build this field and horizontalScroll
		/// refer to the last program's row.
		/// </summary>
		private StackLayout _tileContentStack;
		private ScrollView horizontalScroll;

		/// <summary>
		/// Shared guard for category and sub-program taps: the first tap sets it and blocks further
		/// pushes until OnAppearing clears it.
		/// </summary>
		public bool IsSubProgramSelected = false;
		/// <summary>
		/// Guards the toolbar search; IsSearchAllTapped guards both the SearchTapped gesture and
		/// the bottom search button.
		/// </summary>
		public bool IsSearchTapped { set; get; }
		public bool IsSearchAllTapped { set; get; }

		public Explore()
		{
			InitializeComponent();
			SearchTapped.Tapped += SearchTapped_Tapped;

			TapGestureRecognizer searchTapGesture = new TapGestureRecognizer();
			searchTapGesture.Tapped += SearchTapGesture_Tapped;
			SearchBottomButton.GestureRecognizers.Add(searchTapGesture);
			// The English/Urdu toggle redraws this page and tells the others through UpdateLanguage.
			new GaltaNia.Common.PageBuilder(this).AddUrduToolBarItem(UpdateLanguage);
			UpdateLanguage();
			// A null source means messages from any PushNotificationHandler instance reach
			// NotificationOpened.
			MessagingCenter.Subscribe<PushNotificationHandler, AzurePushNotificationResponseEventArgs>(this, "events.system.notificationopened", NotificationOpened, null);
		}

		private async void SearchTapped_Tapped(System.Object sender, EventArgs e)
		{
			// The flag is set before the await, so a second tap made while the modal is still
			// opening is ignored.
			if(IsSearchAllTapped==false)
			{
				IsSearchAllTapped = true;
				// Unlike the bottom-button path, this Search modal gets a white bar and a white
				// background.
				await Navigation.PushModalAsync(new NavigationPage(new Search() ){ BarBackgroundColor = Color.White, BackgroundColor = Color.White });
			}
		}

		private async void SearchTapGesture_Tapped(System.Object sender, System.EventArgs e)
		{
			if(IsSearchAllTapped ==false)
			{
				IsSearchAllTapped = true;
				await Navigation.PushModalAsync(new NavigationPage(new Search()));
			}
		}

        private void UpdateLanguage()
		{
			// Before the first successful sync there is nothing to rebuild, so only the labels and
			// the title are translated.
			if (_Data != null)
			{
				TransformData(_Data);
				TransformCategories(_Categories);
			}
			HelpLabel.Text = GaltaNia.Resources.Global.DontSeeWhatYouAreLookingFor;
			SearchBottomButton.Text = GaltaNia.Resources.Global.SearchAllServices;

			Title = GaltaNia.Resources.Global.Explore;
			MessagingCenter.Send(this, "event.system.languagechanged");
		}

		protected override void OnAppearing()
		{
			// Returning from a pushed or modal page raises OnAppearing again; without these
			// resets, tiles and search would stay blocked after their first use.
			IsSubProgramSelected = false;
			IsSearchAllTapped = false;
			IsSearchTapped = false;
			if (_IsLoaded == false)
			{
				Badge.Plugin.CrossBadge.Current.ClearBadge();
				_IsLoaded = true;
				// GetData is async void, so base.OnAppearing runs before the data arrives.
				GetData();
			}
			base.OnAppearing();
		}

		async void SearchToolbarItem_Clicked(System.Object sender, System.EventArgs e)
		{
			if(IsSearchTapped==false)
			{
				IsSearchTapped = true;
				await Navigation.PushModalAsync(new NavigationPage(new Search()));
			}
		}

		/// <summary>
		/// Async void: exceptions from the sync or the service calls are not observed by the caller.
		/// The home page and categories are read only after the home data has synced; a failed
		/// sync leaves both sections empty.
		/// </summary>
		async void GetData()
		{
			var _AdminService = Registry.Get<IAdminService>();
			var loginResult = await _AdminService.SyncMobileHomeData();
			if (loginResult)
			{
				_Data = _AdminService.GetMobileHomeData();
				TransformData(_Data);
				_Categories = _AdminService.GetCategories();
				TransformCategories(_Categories);
			}
		}

        private void TransformCategories(ProgramCategory[] categories)
		{
			// Example with 9 categories: tiles 0 to 3 go in row 0, tiles 4 to 7 in row 1, and the
			// ninth tile in row 2, column 0.
			int rowAt = 0;
			int columnAt = 0;

			if (categories != null)
			{
				Grid g = new Grid
				{
					RowSpacing = 15,
					Padding = 5,
					ColumnSpacing = 1,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions =
					{
						new RowDefinition {Height = GridLength.Star },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star },
					}
				};
				// Clearing first means a rebuild after a language change replaces the grid instead
				// of adding a second one.
				CategoryStack.Children.Clear();
				foreach (var el in categories)
				{
					// Wrapping after column 3 matches the four star-width columns defined above.
					if (columnAt > 3)
					{
						rowAt++;
						columnAt = 0;
					}
					SmallTile tile = new SmallTile()
					{
						Text = (string.IsNullOrWhiteSpace(el.ProgramCategoryDisplayName)) ? el.Name : el.ProgramCategoryDisplayName,
						ImageSource = Source(el.TileFilePath),
						DataItem = el,
						OnTapped = OnCategorySelected,
					};

					g.Children.Add(tile, columnAt, rowAt);
					columnAt++;
				}

				CategoryStack.Children.Add(g);
			}
		}

		async void OnCategorySelected(SmallTile sender, Object e)
		{
			// The push is queued on the main thread, and this handler returns before the push
			// completes.
			Device.BeginInvokeOnMainThread(async () => await OnClickCategory(e));
		}

		private async Task OnClickCategory(Object e)
		{
			if(IsSubProgramSelected == false)
			{
				IsSubProgramSelected = true;
				// The cast throws if e is not a ProgramCategory; the tiles built in
				// TransformCategories carry one as their DataItem.
				var res = (ProgramCategory)e;
				await Navigation.PushAsync(new ProgramView(res));
			}
		}

		void TransformData(MobileHomeModel data)
		{
			// Clearing makes each call a full rebuild, which is what lets UpdateLanguage rerun
			// this method.
			groupStack.Children.Clear();
			// OrderBy is a stable sort, so programs with equal SortingOrder keep the order the
			// service returned them in.
			var fPrograms = data.FeaturePrograms.OrderBy(x => x.SortingOrder);
			foreach (var p in fPrograms)
			{
				StackLayout topLayout = new StackLayout
				{
					Spacing = 5,
					Margin = new Thickness(0, 10, 0, 0)
				};

				Label mainHeading = new Label
				{
					Text = GaltaNia.Resources.Language.IsEnglish() ? p.Name : p.UrduName,
					Style = Application.Current.Resources["SubHeading"] as Style,
					FontSize = 20
				};
				topLayout.Children.Add(mainHeading);

				AbsoluteLayout al = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
				horizontalScroll = new ScrollView
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = ScrollOrientation.Horizontal,
				};

				StackLayout s = new StackLayout { Spacing = 30, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
				// A headless layout is left out of the native view tree, which cuts one native
				// layer per row.
				CompressedLayout.SetIsHeadless(s, true);

				this._tileContentStack = new StackLayout() {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				var ordered = p.SubProgramModel.OrderBy(x => x.SortingOrder);
				foreach (var sp in ordered)
				{

					Tile subTile = new Tile()
					{
						Text = GaltaNia.Resources.Language.IsEnglish() ? sp.SubProgramName : sp.UrduName,
						ImageSource = SourceString(sp.TileFilePath),
						ProgramCode = sp.AccountCode,
						DataItem = sp,
						OnTapped = OnSubProgramSelected,
						Margin = new Thickness(0, 0, 0, 20)
					};
					this._tileContentStack.Children.Add(subTile);
				}
				this.horizontalScroll.Content = this._tileContentStack;

				// With AbsoluteLayoutFlags.All, the rectangle (0, 0, 1, 1) is proportional, so the
				// scroll view fills the whole AbsoluteLayout.
				al.Children.Add(horizontalScroll, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

				s.Children.Add(al);


				topLayout.Children.Add(s);

				groupStack.Children.Add(topLayout);
			};
		}



		public async void OnSubProgramSelected(Tile sender, Object e)
		{
			var res = (SubProgramModel)e;
			// The null check only helps if DataItem was null; an object of another type fails at
			// the cast above.
			if (res != null)
			{
				if (!IsSubProgramSelected)
				{
					IsSubProgramSelected = true;
					// Id and ProgramId must both have values, because .Value throws on a null
					// Guid?.
					await ContactDecisionAsync(res.Id.Value, res.ProgramId.Value, res.ShowQuantityStep);
				}
			}
		}

		private ImageSource Source(string name)
		{
			// The name is appended directly to AppSettings.ImagePath, so the path must already
			// carry any separator.
			if (!string.IsNullOrEmpty(name))
				return ImageSource.FromUri(new Uri($"{AppSettings.ImagePath}{name}")); 
			else
				return string.Empty;
		}

		private ImageSource SourceString(string name)
		{
			// The string converts implicitly to an ImageSource; an absolute URI string becomes a
			// UriImageSource.
			if (!string.IsNullOrEmpty(name))
				return $"{AppSettings.ImagePath}{name}";
			else
				return string.Empty;
		}

		// Quick hire or a lead for estimates: the customer chooses on ContactDecision.
		private async Task ContactDecisionAsync(Guid subProgramId, Guid programId, Boolean showQuantityStep)
		{
			// Wrapping in a NavigationPage gives the modal its own navigation stack.
			await Navigation.PushModalAsync(new NavigationPage(new ContactDecision(subProgramId, programId, showQuantityStep)));
		}

		private void NotificationOpened(PushNotificationHandler handler, AzurePushNotificationResponseEventArgs args)
		{
			// The catch covers only the routing code here; exceptions inside the queued
			// main-thread lambdas surface later and are outside this try.
			try
			{
				// The message is marked handled before its event name is checked, so unknown or
				// nameless events are marked handled too.
				handler.MarkNotificationIsHandled();
				var eventName = args.GetEventName();
				if (eventName != null)
				{
					switch (eventName)
					{
						// These lead events pass the object id as the first Guid argument, while
						// the note-on-order and job events below pass it as the second.
						case "events.lead.estimatereceived":
						case "events.lead.approved":
						case "events.lead.rejectedbypro":
						Device.BeginInvokeOnMainThread(async () =>
						{
							await this.Navigation.PushAsync(new ProjectDetailTabbed(args.GetObjectId(), Guid.Empty, "In Market Place", args.GetData<string>("OrderNo")));
						});
						break;
						case "events.note.proaddedlead":
						Device.BeginInvokeOnMainThread(async () =>
						{
							var projectDetailsTabbed = new ProjectDetailTabbed(args.GetObjectId(), Guid.Empty, "In Market Place", args.GetData<string>("OrderNo"));
							// The note selection is set before the push, so the page opens already
							// on it.
							projectDetailsTabbed.SetNoteAsSelected();
							await this.Navigation.PushAsync(projectDetailsTabbed);
						});
						break;
						case "events.note.proaddedorder":
						Device.BeginInvokeOnMainThread(async () =>
						{
							var projectDetailsTabbed = new ProjectDetailTabbed(Guid.Empty, args.GetObjectId(), "Hired", args.GetData<string>("OrderNo"));
							projectDetailsTabbed.SetNoteAsSelected();
							await this.Navigation.PushAsync(projectDetailsTabbed);
						});
						break;
						case "events.job.done":
						Device.BeginInvokeOnMainThread(async () =>
						{
							var projectDetailsTabbed = new ProjectDetailTabbed(Guid.Empty, args.GetObjectId(), "Done", args.GetData<string>("OrderNo"));
							// OpenForReview is called on the detail page before the push.
							projectDetailsTabbed.OpenForReview();
							await this.Navigation.PushAsync(projectDetailsTabbed);
						});
						break;
						case "events.job.accept":
						Device.BeginInvokeOnMainThread(async () =>
						{
							await this.Navigation.PushAsync(new ProjectDetailTabbed(Guid.Empty, args.GetObjectId(), "Hired", args.GetData<string>("OrderNo")));
						});
						break;
						case "events.job.cancel":
						Device.BeginInvokeOnMainThread(async () =>
						{
							await this.Navigation.PushAsync(new ProjectDetailTabbed(Guid.Empty, args.GetObjectId(), "Hired", args.GetData<string>("OrderNo")));
						});
							break;
						default:
							break;
					}
				}
			}
			catch(Exception)
			{

            }
		}
	}
}
