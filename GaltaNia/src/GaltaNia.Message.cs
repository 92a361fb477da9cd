using System;
using System.Threading.Tasks;
using GaltaNia.Identity;
using GaltaNia.Notes;
using GaltaNia.Orders;
using GaltaNia.Projects.Pages.Chatbox;
using Xamarin.Forms;

namespace GaltaNia
{
/// <summary>
/// Class Message.
/// Implements the <see cref="Xamarin.Forms.ContentPage" />
/// </summary>
/// <seealso cref="Xamarin.Forms.ContentPage" />
[global::Xamarin.Forms.Xaml.XamlCompilationAttribute (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class Message : global::Xamarin.Forms.ContentPage
{
    /// <summary>
    /// The is tapped
    /// </summary>
    public bool _IsTapped;

    /// <summary>
    /// Initializes a new instance of the <see cref="Message" /> class.
    /// </summary>
    public Message()
    {
            InitializeComponent();
        // The markup starts this stack visible; hiding it here keeps the empty-state prompt from
        // flashing before Bind decides which view to show.
        NoDataStack.IsVisible = false;
        // Only this message name sent from an Explore instance reloads the texts. Until then they
        // keep the values the markup gave them.
        MessagingCenter.Subscribe<Explore>(this, "event.system.languagechanged", UpdateLanguage, null);
          Title = GaltaNia.Resources.Global.Message; 
    }

    /// <summary>
    /// Updates the language.
    /// </summary>
    /// <param name="obj">The object.</param>
    private void UpdateLanguage(Explore obj)
    {
	NoDataControl.NoFound = GaltaNia.Resources.Global.YouWillReceiveMessagesHere;
	NoDataControl.NotFoundMessage = GaltaNia.Resources.Global.ThisIsASecurePlaceFromWhereYouWillQuestionProsAndCoordinateWithThem;
	StartAProjectButton.Text = GaltaNia.Resources.Global.GetStarted;
	Title = GaltaNia.Resources.Global.Message;
    }

    /// <summary>
    /// Called when [appearing].
    /// </summary>
    protected override async void OnAppearing()
    {
      base.OnAppearing ();
      this._IsTapped = false;
      // Pages shown before sign-in skip loading, leaving the markup's initial layout in place.
      if (LoggedInUser.Id != Guid.Empty) {
        await Bind();
      }

    }
    /// <summary>
    /// Called when [refreshing].
    /// </summary>
    protected async void OnRefreshing()
    {
      await Bind ();
    }
    /// <summary>
    /// Binds this instance.
    /// </summary>
    private async Task Bind() {
      if (LoggedInUser.Id != Guid.Empty)
      {
        var data = await Registry.Get<IOrderService>().GetMessagesByOrder();
        // Only a null result shows the empty state; an empty collection still shows the list with
        // no rows.
        if (data != null) {
          NoDataStack.IsVisible = false;
          MessagesList.IsVisible = true;
          MessagesList.ItemsSource = data;
        }
        else {
          NoDataStack.IsVisible = true;
          MessagesList.IsVisible = false;
          MessagesList.ItemsSource = null;
        }
      }
      else {
        MessagesList.IsVisible = false;
        NoDataStack.IsVisible = true;
        MessagesList.ItemsSource = null;
      }
    }
    /// <summary>
    /// Handles the Refreshing event of the MessagesList control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private async void MessagesList_Refreshing(object sender, EventArgs e)
    {
      await Bind();
      // The list does not stop its own spinner, so refreshing is switched off only after Bind
      // finishes.
      MessagesList.IsRefreshing = false;
    }
    /// <summary>
    /// Starts the a project button clicked.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private async void StartAProjectButton_Clicked(object sender, EventArgs e)
    {
      // Guards against repeated taps pushing several search pages while the first modal is still
      // opening.
      if (!this._IsTapped) {
        this._IsTapped = true;
        await Navigation.PushModalAsync(new NavigationPage(new Search()));
      }
    }
    /// <summary>
    /// Messageses the list item selected.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ItemTappedEventArgs"/> instance containing the event data.</param>
    private void MessagesList_ItemSelected(object sender, ItemTappedEventArgs e)
    {
        var item = e.Item as MessageCellModel;
        var listView = sender as ListView;
        if (listView != null)
        {
            // Clearing the selection lets the same row be tapped again and removes its highlight.
            listView.SelectedItem = null;
        }

        // Both branches pass item.OrderId: an "Order" thread passes it as the second argument, and
        // any other type passes it as the first.
        if (item.Type == "Order")
        {
            Note note = new Note(Guid.Empty, item.OrderId, true);
            // The title icon is set on this page, and only on iOS, before the chat opens.
            if (Device.RuntimePlatform == Device.iOS)
            {
                NavigationPage.SetTitleIcon(this, "titleIcon.png");
            }

            Navigation.PushModalAsync(new NavigationPage(note));
        }
        else
        {
            Note note = new Note (item.OrderId, Guid.Empty, true);
            if (Device.RuntimePlatform == Device.iOS) {
                NavigationPage.SetTitleIcon (this, "titleIcon.png");
            }

            Navigation.PushModalAsync (new NavigationPage (note));
        }
    }
}
}
