using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Plugin.AzurePushNotification.Abstractions;
using GaltaNia.Leads;
using GaltaNia.Notes;

namespace GaltaNia.Projects.Pages.Chatbox
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Note : ContentPage
    {
        public Guid _LeadId { get; set; }
        public Guid _OrderId { get; set; }
        bool _IsLoaded = false;
        object docDownload = DependencyService.Get<IFile>();
        bool result = false;

        public Note(Guid LeadId, Guid OrderId, bool showClose = false)
        {
            InitializeComponent();
            _LeadId = LeadId;
            _OrderId = OrderId;
            if (showClose)
            {
                ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.Cancel, "cancel.png", CancelClicked));
            }
        }

        private void CancelClicked()
        {
            Navigation.PopModalAsync();
        }

        protected async override void OnAppearing()
        {
            // Subscribed on every appearance and removed in OnDisappearing, so push messages only
            // reach this page while it is on screen; without the unsubscribe a hidden page would
            // keep adding bubbles.
            MessagingCenter.Subscribe<PushNotificationHandler, AzurePushNotificationDataEventArgs>(this, "events.system.notificationreceived", NotificationReceived);
            // Load once per page instance, so returning from another page does not fetch and
            // append the same history again.
            if (!_IsLoaded)
            {
                _IsLoaded = true;
                await Bind();
                ScrollToBottom();

            }
        }
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<PushNotificationHandler>(this, "events.system.notificationreceived");
            base.OnDisappearing();
        }

        private void NotificationReceived(PushNotificationHandler handler, AzurePushNotificationDataEventArgs args)
        {
            // The push handler may fire off the UI thread; view changes must run on the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                var rootObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Connections.ReceiveMessage>(args.Data["NewMessage"].ToString(), Services.Connections.ConnectionService.JsonIgnoringNull);
                // Only a message for this lead is shown inline; any other lead's message becomes a
                // system notification instead.
                if (_LeadId == rootObject.LeadId)
                {
                    IncomingView incomingMsg = new IncomingView(rootObject.Message, rootObject.TimeStamp);
                    MainStack.Children.Add(incomingMsg);
                    IndicatorLabel.IsVisible = true;
                    ScrollToBottom();
                }
                else
                {
                    Notification.SendNotification(rootObject.Title, rootObject.Message, rootObject.Image);
                }
            });
        }

        void ScrollToBottom()
        {
            // The delay lets the layout measure newly added views first, so the scroll reaches the
            // real end. Returning false runs the timer once.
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
            Availability.Indicator(true);
            notesList = await _Manager.GetLeadOrderNotes(_LeadId, _OrderId);
            Availability.Indicator(false);
            if (notesList != null)
            {
                foreach (var list in notesList)
                {
                    // Each entry in the list overwrites this flag, so the last entry decides it
                    // unless a later branch sets it true.
                    if (list.Notes.Count == 0)
                        IndicatorLabel.IsVisible = false;
                    else
                        IndicatorLabel.IsVisible = true;

                    // The chat replaces the empty-state view as soon as any entry exists, even if
                    // it holds no notes.
                    ChatScroll.IsVisible = true;
                    NoDataStack.IsVisible = false;
                    if (!AppSettings.IsSupplier)
                    {
                        if (list.Notes.Count > 0)
                        {
                            // The first note of each entry is always shown as incoming, whatever
                            // its FromLead value; the rest are split by sender below.
                            var receiveMsg = new IncomingView(list.Notes.FirstOrDefault().Note, list.Notes.FirstOrDefault().CreatedOn);
                            MainStack.Children.Add(receiveMsg);
                            IndicatorLabel.IsVisible = true;
                        }
                        // Skip(1) on an empty list yields nothing, so an empty Notes is safe here.
                        foreach (var item in list.Notes.Skip(1))
                        {
                            // For a customer, FromLead notes are their own and go on the right as
                            // outgoing.
                            if (item.FromLead)
                            {
                                var outgoingMsg = new OutgoingView(item.Note, item.CreatedOn);
                                MainStack.Children.Add(outgoingMsg);
                            }
                            else
                            {
                                var receiveMsg = new IncomingView(item.Note, item.CreatedOn);
                                MainStack.Children.Add(receiveMsg);
                            }
                        }
                    }
                    else
                    {
                        if (list.Notes.Count > 0)
                        {
                            var receiveMsg = new IncomingView(list.Notes.FirstOrDefault().Note, list.Notes.FirstOrDefault().CreatedOn);
                            MainStack.Children.Add(receiveMsg);
                            IndicatorLabel.IsVisible = true;
                        }
                        foreach (var item in list.Notes.Skip(1))
                        {
                            // For a supplier the sides are swapped: FromLead notes come from the
                            // customer and show as incoming.
                            if (item.FromLead)
                            {
                                var receiveMsg = new IncomingView(item.Note, item.CreatedOn);
                                MainStack.Children.Add(receiveMsg);
                            }
                            else
                            {
                                var outgoingMsg = new OutgoingView(item.Note, item.CreatedOn);
                                MainStack.Children.Add(outgoingMsg);
                            }
                        }
                    }
                }
            }
        }

        async void SendButton_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text passes this check and is sent.
            if (EntryMessage.Text != null && EntryMessage.Text != string.Empty)
            {
                AddLeadNoteModel _AddLeadNoteModel = new AddLeadNoteModel()
                {
                    LeadId = _LeadId,
                    Entityid = _OrderId,
                    Note = EntryMessage.Text.ToString(),
                    UserId = AppSettings.User.UserId,
                    CreatedBy = AppSettings.User.UserId,
                    ModifiedBy = AppSettings.User.UserId
                };
                Availability.Indicator(true);
                // Time is taken before the call so the bubble shows when the user pressed Send,
                // not when the server answered.
                var dtNow = DateTime.Now;
                result = await _Manager.AddLeadOrderNotes(_AddLeadNoteModel);
                Availability.Indicator(false);
                // The bubble is added and the box cleared only on success, so a failed send keeps
                // the text for another try.
                if (result)
                {
                    OutgoingView outgoingMsg = new OutgoingView(EntryMessage.Text.ToString(), dtNow);
                    MainStack.Children.Add(outgoingMsg);
                    IndicatorLabel.IsVisible = true;
                    EntryMessage.Text = "";
                    ScrollToBottom();
                }
            }

        }

        ImageSource Source(IFile docDownload, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string _Picture = docDownload.GetImage(name);
                if (string.IsNullOrEmpty(_Picture))
                {
                    // Not awaited: the download runs in the background while the image is loaded
                    // from the remote profile path with caching off.
                    saveImage(docDownload, name);
                    string result = string.Format("{0}{1}", AppSettings.ProfilePath, name);
                    return new UriImageSource { Uri = new Uri(result), CachingEnabled = false };
                }
                else
                    return _Picture;
            }

            // Fallback picture when no name is given.
            return "logo_v.png";
        }
        async void saveImage(IFile docDownload, string name)
        {
            await docDownload.SaveImageAsync(name);
        }
    }
}
