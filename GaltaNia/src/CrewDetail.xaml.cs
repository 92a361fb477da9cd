/*
 * Shows the full profile of one crew for a given sub-program and offers ways to hire or contact
 * it. The constructor stores the two ids, wires the hire, call, SMS and mail taps, and hides three
 * optional sections. OnAppearing runs BindData once, guarded by IsLoaded. BindData fetches the
 * crew model, records a view, sets it as BindingContext, and then builds by hand the address and
 * map pin, phone, website, skill tiles, reviews, service tiles, portfolio photos and employee
 * cards. The contact handlers read Phone and CrewVm, which only BindData sets, so before loading
 * finishes they see null values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using GaltaNia.Common;
using GaltaNia.Crews;
using GaltaNia.HireCrew;
using GaltaNia.Helpers;
using GaltaNia.Orders;
using GaltaNia.ProfileCrew;
using GaltaNia.ProfileCrew.Views;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Syncfusion.SfRating.XForms;

namespace GaltaNia
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrewDetail : ContentPage
    {
        /// <summary>
        /// Identifies the crew whose data BindData fetches. It is also passed to UpdateCrewView and
        /// to the hire wizard.
        /// </summary>
        public Guid CrewId { get; set; }

        /// <summary>
        /// Holds the first phone number of the loaded crew. It stays null when the crew has no
        /// phones, and both Call_Clicked and Sms_Clicked pass it on as it is.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Lets BindData run only on the first OnAppearing, so coming back to this page from a
        /// pushed page neither refetches nor adds tiles a second time.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The sub-program the page was opened for. It selects the crew data, filters the catalogue
        /// services, is the default for Hire and is passed to each employee popup.
        /// </summary>
        public Guid SubProgramId { get; set; }

        /// <summary>
        /// Set by BindData after the fetch and null until then, which Mail_Clicked allows for with
        /// the ?. operator.
        /// </summary>
        public CrewModel CrewVm { get; set; }

        /// <summary>
        /// IsDisplayOnly only hides the Hire button; the call, SMS and mail taps are wired either
        /// way.
        /// </summary>
        public CrewDetail(Guid crewId, Guid subProgramId, bool IsDisplayOnly)
        {
            this.CrewId = crewId;
            this.SubProgramId = subProgramId;
            // InitializeComponent creates btnHire and the other named elements, so it must run
            // before the event hookups below.
            InitializeComponent();

            btnHire.Clicked += this.Hire_Clicked;
            btnCall.Tapped += this.Call_Clicked;
            btnSMS.Tapped += this.Sms_Clicked;
            btnMail.Tapped += this.Mail_Clicked;

            if (IsDisplayOnly)
            {
                btnHire.IsVisible = false;
            }

            // These sections start hidden. BindData shows each one only when the crew has content
            // for it.
            ServiceParentStack.IsVisible = false;
            PhotosParentStack.IsVisible = false;
            ProSkillStack.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            // OnAppearing fires every time the page becomes visible. The flag is set as soon as
            // BindData returns at its first await, not when loading completes, because BindData is
            // async void.
            if (!IsLoaded)
            {
                this.BindData();
                this.IsLoaded = true;
            }
        }

        /// <summary>
        /// Because the method is async void, exceptions from the service calls do not reach
        /// OnAppearing. The BindingContext is set first so the XAML bindings fill, and a view is
        /// recorded next. Each section after that has the same shape: check that the collection is
        /// non-empty, show its parent, then add image-and-caption StackLayout tiles with a tap
        /// recognizer.
        /// </summary>
        private async void BindData()
        {
            var crewService = Registry.Get<ICrewService>();
            this.CrewVm = await crewService.GetCrewsById(this.CrewId, this.SubProgramId);
            this.BindingContext = this.CrewVm;
            // This call is awaited before any of the manual layout below, so none of the sections
            // is built until it returns.
            await crewService.UpdateCrewView(this.CrewId);

            this.CrewImage.Source = Source(this.CrewVm.ProfileImagePath);

            Line1.Text = this.CrewVm.Location.Line1;
            this.Area.Text = this.CrewVm.Location.Area;
            this.City.Text = this.CrewVm.Location.City;
            // For example, Line1 "5 High St", Area "East" and City "Town" give "5 High St, East,
            // Town" as the pin's address text.
            var location = string.Format("{0}, {1}, {2}", Line1.Text, Area.Text, City.Text);
            // A missing latitude or longitude becomes 0 through GetValueOrDefault, so in that case
            // the pin sits at 0 for that coordinate.
            var pin = new Pin
            {
                Type = PinType.Place,
                Position = new Position(this.CrewVm.Location.Latitude.GetValueOrDefault(), this.CrewVm.Location.Longitude.GetValueOrDefault()),
                Label = this.CrewVm.BusinessName,
                Address = location,
            };

            LocationMap.Pins.Add(pin);
            // The camera centres on the same coordinates with a 20-mile radius. The map is hidden
            // when Line1 is empty, but the pin is still added.
            LocationMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(this.CrewVm.Location.Latitude.GetValueOrDefault(), this.CrewVm.Location.Longitude.GetValueOrDefault()), Distance.FromMiles(20)));
            LocationMap.IsVisible = !string.IsNullOrEmpty(this.CrewVm.Location.Line1);

            if (this.CrewVm.Phones != null && this.CrewVm.Phones.Count > 0)
            {
                // Only the first number is kept. Any further phones are not used by the call and
                // SMS buttons.
                this.Phone = this.CrewVm.Phones.Select(x => x.PhoneNumber).FirstOrDefault();
                Call.Text = this.Phone;
            }

            if (!string.IsNullOrEmpty(this.CrewVm.Website))
            {
                Website.Text = this.CrewVm.Website;

                Website.GestureRecognizers.Add(new TapGestureRecognizer
                                {
                                    Command = new Command(() =>
                                    {
                                        // UriBuilder puts http:// before an address stored
                                        // without a scheme, such as a bare host name.
                                        Device.OpenUri(new UriBuilder(this.CrewVm.Website).Uri);
                                    })
                                });                
            }

            if (this.CrewVm.ProfessionAndSkills != null && this.CrewVm.ProfessionAndSkills.Count > 0)
            {
                ProSkillStack.IsVisible = true;

                // Skills are taken in list order, one tile each. Two entries with the same skill
                // name give two tiles, and tapping either one gathers sub-programs from both
                // entries.
                List<string> skillList = new List<string>();
                foreach (var d in this.CrewVm.ProfessionAndSkills)
                {
                    skillList.Add(d.Skill);
                }

                ProSkillScroll.IsVisible = true;
                // Clearing first limits the row to the tiles made in this pass.
                TileStack.Children.Clear();
                foreach (var skill in skillList)
                {
                    ImageButton img = new ImageButton
                    {
                        Source = "rectangle.png",
                        HeightRequest = 65,
                        WidthRequest = 65,
                    };

                    Label caption = new Label
                    {
                        Text = skill,
                        TextColor = Color.White,
                        Font = Font.SystemFontOfSize(12),
                    };

                    StackLayout stackItem = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(0, 5, 0, 5),
                        Children = { img, caption },
                    };

                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    tap.Tapped += async (s, e) =>
                        {
                            // Collects sub-program names from every entry whose Skill equals the
                            // tapped one. For example, two "Painting" entries, one with
                            // sub-programs A and B and one with C, give A, B and C as the sheet's
                            // buttons.
                            var relatedProgramNames = new List<string>();
                            foreach (var programs in this.CrewVm.ProfessionAndSkills)
                            {
                                if (programs.Skill == skill)
                                {
                                    relatedProgramNames.AddRange(programs.RelatedSubPrograms.Select(x => x.Name));
                                }
                            }

                            // The sheet's title is the skill, with Cancel as the cancel button, no
                            // destructive button, and one button for each collected name.
                            var result = await UserDialogs.Instance.ActionSheetAsync(skill, "Cancel", null, null, relatedProgramNames.ToArray());

                            if (string.IsNullOrEmpty(result))
                            {
                                return;
                            }

                            // This searches all skills, not just the tapped one. The matching name
                            // opens the hire wizard for the chosen sub-program.
                            foreach (var crewPrograms in this.CrewVm.ProfessionAndSkills)
                            {
                                foreach (var item in crewPrograms.RelatedSubPrograms)
                                {
                                    if (item.Name == result)
                                    {
                                        // The wizard gets the chosen sub-program's Id rather than
                                        // this page's SubProgramId. Because the first name match
                                        // wins, when two sub-programs share a name the first one
                                        // found opens.
                                        new HireCrewWizard(this.Navigation, this.CrewId, item.Id).Launch(true);
                                        return;
                                    }
                                }
                            }
                        };
                    stackItem.GestureRecognizers.Add(tap);

                    TileStack.Children.Add(stackItem);
                }
            }
            else
            {
                ProSkillStack.IsVisible = false;
            }

            // Reviews are built before the services are awaited, so they fill in before the
            // services section does.
            this.UpdateReviews(this.CrewVm);

            // The catalogue services for the current sub-program are kept only when the crew has
            // a rate for the same service.
            var subProgramServices = await Registry.Get<IOrderService>().GetSubprogramServices(this.SubProgramId);

            var offeredServices = new List<ServiceModel>();

            if (subProgramServices != null)
            {
                var _services = new List<ServiceModel>();
                // Catalogue order is kept. A catalogue entry stays when any CrewServices item has
                // a ServiceId equal to its Id, and null CrewServices keeps none. For example,
                // catalogue ids 1, 2 and 3 with crew rates for 2 and 5 keep only 2.
                _services.AddRange(subProgramServices.Where(x => this.CrewVm.CrewServices != null && this.CrewVm.CrewServices.Where(s => s.ServiceId == x.Id).Any()));

                if (this.CrewVm != null && _services.Count > 0)
                {
                    ServiceParentStack.IsVisible = true;

                    offeredServices.AddRange(_services);

                    ServiceStack.Children.Clear();

                    ServiceScroll.IsVisible = true;
                }

                // When nothing matched, offeredServices is empty. The loop adds nothing and the
                // section stays hidden.
                foreach (var row in offeredServices)
                {
                    ImageButton img = new ImageButton
                    {
                        Source = "rectangle.png",
                        HeightRequest = 75,
                        WidthRequest = 75,
                    };

                    Label caption = new Label
                    {
                        Text = row.Name,
                        TextColor = Color.White,
                        Font = Font.SystemFontOfSize(14),
                    };

                    StackLayout stackItem = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(0, 5, 0, 5),
                        Children = { img, caption },
                    };

                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                        {
                            // The tile is looked up again by its id. FirstOrDefault gives null if
                            // the crew has no entry, and then the tap does nothing.
                            var services = this.CrewVm.CrewServices.Where(x => x.ServiceId == row.Id);
                            var service = services != null ? services.FirstOrDefault() : null;
                            if (service != null)
                            {
                                // The rate page is built from the crew's own entry (its name, its
                                // rate cast to decimal and its unit), not from the catalogue row.
                                // The push is not awaited.
                                Navigation.PushAsync(new ContentPage { Title = service.Name, Content = new ProfileRateCell(new CrewServiceModel { Name = service.Name, Rate = (decimal)service.Rate, Unit = service.Unit }) });
                            }
                        };
                    stackItem.GestureRecognizers.Add(tap);

                    ServiceStack.Children.Add(stackItem);
                }
            }
            else
            {
                // This branch runs only when the catalogue call returns null.
                ServiceParentStack.IsVisible = false;
            }

            // Each portfolio entry carries its own photo.
            if (this.CrewVm.Portfolio != null && this.CrewVm.Portfolio.Count > 0)
            {
                PhotosParentStack.IsVisible = true;

                foreach (var portfolioImage in this.CrewVm.Portfolio)
                {
                    // Each photo is cached for two days and cropped to a circle. An empty path
                    // gets the empty result from Source, and no_photo.jpg is shown while loading,
                    // on error and by default.
                    var img = new CachedImage
                    {
                        Source = Source(portfolioImage.PhotoPath),
                        HeightRequest = 75,
                        WidthRequest = 75,
                        Aspect = Aspect.AspectFill,
                        LoadingPlaceholder = "no_photo.jpg",
                        ErrorPlaceholder = "no_photo.jpg",
                        DefaultPlaceholder = "no_photo.jpg",
                        CacheDuration = TimeSpan.FromDays(2),
                        Transformations =
                                    {
                                        new FFImageLoading.Transformations.CircleTransformation()
                                        {

                                        },
                                    },
                    };

                    Label caption = new Label
                    {
                        Text = portfolioImage.Description,
                        TextColor = Color.White,
                        Font = Font.SystemFontOfSize(14),
                    };

                    StackLayout stackItem = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(0, 5, 0, 5),
                        Children = { img, caption },
                    };

                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                        {
                            // The full image opens modally inside a NavigationPage, which gives
                            // the viewer its own navigation bar. The description is passed along
                            // as the caption.
                            Navigation.PushModalAsync(new NavigationPage(new ImageViewPage(Source(portfolioImage.PhotoPath), portfolioImage.Description)));
                        };
                    stackItem.GestureRecognizers.Add(tap);

                    PhotosStack.Children.Add(stackItem);
                }

                PhotosScroll.IsVisible = true;
            }
            else
            {
                PhotosParentStack.IsVisible = false;
            }

            if (this.CrewVm.Employees != null && this.CrewVm.Employees.Count > 0)
            {
                // Each employee gets a card. Both the photo and the small icon open
                // CrewProfilePopup for that employee with this page's SubProgramId, and below them
                // sit the display name and a read-only five-star rating.
                this.CrewHelpers.IsVisible = true;

                foreach (var item in this.CrewVm.Employees)
                {
                    Image deleteImage = new Image
                    {
                        Source = "target",
                        Aspect = Aspect.Fill,
                    };

                    deleteImage.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.Navigation.PushModalAsync(new CrewProfilePopup(item.Id, this.SubProgramId));
                        })
                    });

                    Image img = new Image
                    {
                        Source = Source(item.ProfileImagePath),
                        HeightRequest = 140,
                        WidthRequest = 120,
                        Aspect = Aspect.Fill,
                        BackgroundColor = Color.White,
                    };

                    img.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            this.Navigation.PushModalAsync(new CrewProfilePopup(item.Id, this.SubProgramId));
                        })
                    });

                    Label name = new Label
                    {
                        Text = item.Person.DisplayName,
                        Font = Font.SystemFontOfSize(NamedSize.Default),
                        FontSize = 12.0,
                        TextColor = Color.Black,
                        Style = Application.Current.Resources["Secondary"] as Style,
                    };

                    // Starts at 0, so an employee without a rated job shows all stars unrated.
                    var aggregateRating = 0.0;

                    // Takes the EmployeeRating of the first job rating that has an EmployeeId;
                    // later ones are not averaged in. For example, ratings of 4 then 2 show 4.
                    var rate = item.JobRatings.Where(x => x.EmployeeId.HasValue).Where(x => x.EmployeeId.HasValue).Select(x => x.EmployeeRating).FirstOrDefault();

                    if (rate != null)
                    {
                        aggregateRating += Convert.ToDouble(rate.GetValueOrDefault());
                    }

                    SfRating ratingStar = new SfRating
                    {
                        Value = aggregateRating,
                        ItemCount = 5,
                        ItemSize = 15,
                        IsEnabled = false,
                        Precision = Precision.Standard,
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(-20, -7, 0, 0),
                        ReadOnly = true,
                        RatingSettings = new SfRatingSettings
                        {
                            RatedFill = (Color)Application.Current.Resources["Primary"],
                            UnRatedFill = (Color)Application.Current.Resources["MediumGrayTextColor"],
                            RatedStrokeWidth = 0,
                            UnRatedStrokeWidth = 0,
                        },
                    };

                    // This is set again for every employee, always to the same value.
                    this.MainStack.Spacing = 5;

                    // The outer vertical stack holds a padded vertical stack containing, in order,
                    // the photo row, the icon-and-name row and the stars.
                    this.CrewHelpers.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                Margin = new Thickness(4),
                                Children =
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            img,
                                        },
                                    },
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            deleteImage,
                                            name,
                                        },
                                        Spacing = 0,
                                    },
                                    ratingStar,
                                },
                                VerticalOptions = LayoutOptions.Start,
                                Spacing = 0,
                            },
                        },
                    });
                }
            }
            else
            {
                this.CrewHelpers.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the URI by plain concatenation of AppSettings.ImagePath and the stored name, so
        /// the name is read as relative to that base. For example, a base ending in "/" plus
        /// "a.jpg" gives that base followed by "a.jpg". A null or empty name returns an ImageSource
        /// converted from an empty string, and no Uri is built.
        /// </summary>
        private ImageSource Source(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return ImageSource.FromUri(new Uri($"{AppSettings.ImagePath}{name}"));
            }
            else
            {
                return string.Empty;
            }
        }

        private void UpdateReviews(CrewModel crew)
        {
            // ReviewsView is cleared only when there are ratings. With none, whatever the XAML put
            // there stays in place.
            if (crew.Ratings.Count > 0)
            {
                ReviewsView.Children.Clear();
            }

            foreach (var item in crew.Ratings)
            {
                // The rating is shown as text after Math.Round with its default to-even rounding:
                // 3.5 gives "4", 2.5 gives "2", and a missing rating gives "0".
                var reviewItem = new Review()
                {
                    CustomerName = item.Customer,
                    RatingValue = Convert.ToString(Math.Round(item.EmployeeRating.GetValueOrDefault())),
                    ReviewText = item.EmployeeReview,
                    ReviewDate = CommonHelper.TimeAgo(item.DateCreated),
                    ImageSource = this.Source(item.CustomerImage),
                };

                ReviewsView.Children.Add(reviewItem);

                // A reply row follows its review only when CustomerReview has text. It shows the
                // Employee name and the crew's profile image, loaded through
                // CommonHelper.ProfileSource rather than Source.
                if (!string.IsNullOrEmpty(item.CustomerReview))
                {
                    var replyReviewItem = new ReviewReply()
                    {
                        ReplyCustomerName = item.Employee,
                        ReplyImageSource = CommonHelper.ProfileSource(crew.ProfileImagePath),
                        ReplyReviewText = item.CustomerReview,
                    };

                    ReviewsView.Children.Add(replyReviewItem);
                }
            }
        }

        /// <summary>
        /// Uses the page's SubProgramId, whereas a choice made from a skill tile passes that
        /// sub-program's own id.
        /// </summary>
        private void Hire_Clicked(object sender, EventArgs e)
        {
            HireCrewWizard wizard = new HireCrewWizard(this.Navigation, this.CrewId, this.SubProgramId);
            wizard.Launch(true);
        }

        private void Sms_Clicked(object sender, EventArgs e)
        {
            var smsTask = CrossMessaging.Current.SmsMessenger;

            // When SMS is not available nothing happens, unlike Call_Clicked, which shows an
            // alert.
            if (smsTask.CanSendSms)
            {
                smsTask.SendSms(this.Phone);
            }
        }

        private void Mail_Clicked(object sender, EventArgs e)
        {
            // Without an e-mail address, or before the crew has loaded, the tap does nothing. The
            // address is put after "mailto:" without being escaped.
            if (!string.IsNullOrEmpty(this.CrewVm?.Email))
            {
                Device.OpenUri(new Uri("mailto:" + this.CrewVm.Email));
            }
        }

        /// <summary>
        /// Only the dialer's capability is checked before Phone is passed on as it is stored. The
        /// alert's title, message and button come from the localised Global resources.
        /// </summary>
        private async void Call_Clicked(object sender, EventArgs e)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;

            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall(this.Phone);
            }
            else
            {
                await this.DisplayAlert(
                    GaltaNia.Resources.Global.InvalidAction,
                    GaltaNia.Resources.Global.YouCannotCallThereIsProblemWithDevice,
                    GaltaNia.Resources.Global.Ok);
            }
        }
    }
}
