/*
 * Shows a chat-style note thread for one order or, when the order id is Guid.Empty, for one lead.
 * On first appearance, Bind loads the thread's notes through the registry's order or lead service
 * and adds each note to MainStack as an outgoing or incoming bubble. Sending saves a note through
 * the same choice of service and appends it locally only when the save returns true. While the
 * page is visible it listens for push notifications: those for this thread are appended, and
 * others are shown as a toast. Profile pictures come from the IFile service, falling back to a
 * remote URL while a local copy is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Plugin.AzurePushNotification.Abstractions;
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.Leads;
using NoteModel = GaltaNia.Notes.NoteModel;

namespace GaltaNia.Projects.Pages.Chatbox
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Note : ContentPage
    {
        /// <summary>
        /// The order id takes precedence over this lead id whenever it is not Guid.Empty, in Bind,
        /// in sending and in matching pushes.
        /// </summary>
        public Guid _LeadId { get; set; }
        public Guid _OrderId { get; set; }
        /// <summary>
        /// Makes the notes load once per page instance; Bind never clears MainStack, so loading
        /// again on a later appearance would append duplicate bubbles.
        /// </summary>
        bool _IsLoaded = false;
        IFile docDownload = DependencyService.Get<IFile>();
        /// <summary>
        /// Holds the outcome of the most recent save and is set only in SendButton_Clicked.
        /// </summary>
        bool result = false;

        public Note(Guid LeadId, Guid OrderId, bool showClose = false)
        {
            InitializeComponent();
            _LeadId = LeadId;
            _OrderId = OrderId;
            if (showClose)
            {
                // CancelClicked pops the modal stack, so this item is for a page shown with
                // PushModalAsync.
                ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked));
            }
        }

        private void CancelClicked()
        {
            Navigation.PopModalAsync();
        }

        protected async override void OnAppearing()
        {
            // The subscription sits outside the first-load check so that it is renewed on every
            // appearance, pairing with the unsubscribe in OnDisappearing.
            MessagingCenter.Subscribe<PushNotificationHandler, AzurePushNotificationDataEventArgs>(this, "events.system.notificationreceived", NotificationReceived);
            if (!_IsLoaded)
            {
                _IsLoaded = true;
                await Bind();
                // The scroll is requested after Bind has been awaited, so the loaded bubbles
                // already exist in MainStack.
                ScrollToBottom();

            }
        }
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<PushNotificationHandler, AzurePushNotificationDataEventArgs>(this, "events.system.notificationreceived");
            base.OnDisappearing();
        }

        private void NotificationReceived(PushNotificationHandler handler, AzurePushNotificationDataEventArgs args)
        {
            // The handler touches views, so the work is moved onto the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The push names the lead or order it is about by its id.
                var message = args.GetMessage();
                // Only a message for this thread is shown inline; any other thread's message
                // becomes a notice instead.
                if (args.GetObjectId() == (_OrderId != Guid.Empty ? _OrderId : _LeadId))
                {
                    // The bubble carries only the text and the local receipt time, because the
                    // push supplies no sender name or picture.
                    IncomingView incomingMsg = new IncomingView(new NoteModel { Message = message, Date = DateTime.Now, DisplayDate = CommonHelper.TimeAgo(DateTime.Now) });
                    MainStack.Children.Add(incomingMsg);
                    IndicatorLabel.IsVisible = true;
                    ScrollToBottom();
                }
                else
                {
                    this.ToastSuccess(message);
                }
            });
        }

        void ScrollToBottom()
        {
            // This is a one-shot 100 ms delay: returning false stops the timer, and the pause
            // gives layout time to measure new children before scrolling to the end of MainStack.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ChatScroll.ScrollToAsync(MainStack, ScrollToPosition.End, true);
                });
                return false;
            });
        }

        public async Task Bind()
        {
            List<NoteModel> notesList = new List<NoteModel>();
            this.ShowLoading(GaltaNia.Resources.Global.Loading);
            // An order thread reads the order's notes, any other the lead's.
            if (_OrderId != Guid.Empty)
                notesList = await Registry.Get<Orders.IOrderService>().GetCustomerOrderNotes(_OrderId);
            else
                notesList = await Registry.Get<ILeadService>().GetCustomerLeadNotes(_LeadId);
            // The loading overlay is hidden before the result is checked, so it also closes when
            // no notes come back.
            this.HideLoading();
            // On a null or empty list nothing is added and the visibility of ChatScroll and
            // NoDataStack is left as it was.
            if (notesList != null && notesList.Count > 0)
            {
                IndicatorLabel.IsVisible = true;
                // The chat replaces the empty-state view as soon as a note exists.
                ChatScroll.IsVisible = true;
                NoDataStack.IsVisible = false;
                foreach (var item in notesList)
                {
                    // The picture is resolved first so that each bubble is built with a ready
                    // ImageSource.
                    item.ProfileImage = Source(docDownload, item.ProImage);
                    // FromLead notes are the customer's own and go on the right as outgoing.
                    if (item.FromLead)
                    {
                        var outgoingMsg = new OutgoingView(item);
                        MainStack.Children.Add(outgoingMsg);
                    }
                    else
                    {
                        var receiveMsg = new IncomingView(item);
                        MainStack.Children.Add(receiveMsg);
                    }
                }
            }
        }

        async void SendButton_Clicked(object sender, EventArgs e)
        {
            // Null or empty text does nothing, but text made only of spaces is still sent.
            if (EntryMessage.Text != null && EntryMessage.Text != string.Empty)
            {
                this.ShowLoading(GaltaNia.Resources.Global.Loading);
                // The time is taken before the awaited save, so the bubble shows when send was
                // pressed.
                var dtNow = DateTime.Now;
                // An order thread takes the note on the order, any other on the lead.
                if (_OrderId != Guid.Empty)
                    result = await Registry.Get<Orders.IOrderService>().SaveOrderNote(new Orders.AddOrderNoteModel { OrderId = _OrderId, Description = EntryMessage.Text });
                else
                    result = await Registry.Get<ILeadService>().SaveLeadNote(new AddLeadNoteModel { LeadId = _LeadId, Description = EntryMessage.Text });
                this.HideLoading();
                // When the save fails, the text stays in the entry and no bubble is added.
                if (result)
                {
                    // The bubble is built locally from the logged-in user's name and picture
                    // instead of reloading the thread; FromLead = true places it with the
                    // customer's outgoing notes, as Bind does.
                    OutgoingView outgoingMsg = new OutgoingView(new NoteModel
                    {
                        Name = LoggedInUser.FirstName + " " + LoggedInUser.LastName,
                        Date = dtNow,
                        DisplayDate = CommonHelper.TimeAgo(dtNow),
                        Message = EntryMessage.Text.ToString(),
                        ProfileImage = Source(docDownload, LoggedInUser.ProfilePicture),
                        FromLead = true
                    });
                    MainStack.Children.Add(outgoingMsg);
                    IndicatorLabel.IsVisible = true;
                    EntryMessage.Text = "";
                    ScrollToBottom();
                }
            }

        }

        /// <summary>
        /// Returns the local path when IFile has one; otherwise it starts a background save and
        /// returns ProfilePath + name with caching off. For example, "a.jpg" with nothing stored
        /// becomes a UriImageSource for ProfilePath followed by "a.jpg".
        /// </summary>
        ImageSource Source(IFile docDownload, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string _Picture = docDownload.GetImage(name);
                if (string.IsNullOrEmpty(_Picture))
                {
                    saveImage(docDownload, name);
                    string result = string.Format("{0}{1}", AppSettings.ProfilePath, name);
                    return new UriImageSource { Uri = new Uri(result), CachingEnabled = false };
                }
                else
                    return _Picture;
            }

            // Used when the note or user has no picture name.
            return "logo_v.png";
        }
        /// <summary>
        /// Lets Source start SaveImageAsync without waiting for it.
        /// </summary>
        async void saveImage(IFile docDownload, string name)
        {
            await docDownload.SaveImageAsync(name);
        }
    }
}
