/*
 * Registers the app's services with Registry, then picks the first screen by whether automatic
 * login succeeds. It also subscribes to ApiService messages that send the user back to login or
 * warn about connectivity. All registrations run before the first Registry lookup, both in the
 * constructor and in OnStart.
 */
using System;

using Xamarin.Forms;
using GaltaNia.Data.Sqlite;
using GaltaNia.Identity;
using GaltaNia.Api;
using GaltaNia.Leads;
using GaltaNia.Admin;
using GaltaNia.Jobs;
using GaltaNia.Orders;
using GaltaNia.Crews;
using GaltaNia.Data;
using GaltaNia.Data.Storage;
using GaltaNia.Customer;
using GaltaNia.Resources;
 
namespace GaltaNia
{
	public partial class App : Application
	{
        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public static int ScreenWidth;
        public static int ScreenHeight;
		public App ()
		{
			InitializeComponent ();
            Registry.Register<SqliteConnectionProvider>();
            Registry.Register<ApiService>();
            Registry.Register<AuthenticationService>();
			Registry.Register<XtsDbContext>();
            Registry.Register<LeadService>();
            Registry.Register<AdminService>();
            Registry.Register<MobileService>();
            Registry.Register<InMemoryDb>();
            Registry.Register<OrderService>();
            Registry.Register<UserProfileService>();
            Registry.Register<CrewService>();
            Registry.Register<BlobStorage>();
            Registry.Register<JobsService>();
            Registry.Register<CustomerService>();
            Registry.Register<GaltaNia.Messaging.Sms.LifeTimeSmsSender>();
            Registry.Register<PushNotificationHandler>();
            Registry.Register<GaltaNia.IssueTracker.IssueTrackerService>();
            // The service is fetched by its interface, after the concrete AuthenticationService
            // has been registered above.
            var auth = Registry.Get<IAuthenticationService>();
            Language.SetEnglish();
            // A true result skips the login screen and opens Main inside a NavigationPage; false
            // falls through to SetLoginPage.
            if (auth.AutoLogin())
            {
                var page = new Main();
                MainPage = new NavigationPage(page)
                {
                    BarTextColor = Color.Black
                };
            }
            else
            {
                SetLoginPage();
            }

            // A "logout" message from ApiService clears the session, then replaces the whole page
            // stack with a fresh login page.
            MessagingCenter.Subscribe<ApiService>(this, "logout", (sender) =>
            {
                Registry.Get<IAuthenticationService>().Logout();
                SetLoginPage();
            });         
            MessagingCenter.Subscribe<ApiService>(this, "RequestError", (sender) =>
            {
                // The alert's returned task is not awaited, so the handler returns at once.
                MainPage.DisplayAlert("Alert", "There is some problem with your internet connectivity, Please try again.", "Ok");
            });
        }

        void SetLoginPage()
        {
            var login = new Login();
            // Only the login page hides its navigation bar; Main keeps its bar.
            NavigationPage.SetHasNavigationBar(login, false);
            MainPage = new NavigationPage(login)
            {
                BarTextColor = Color.Black
            };
        }

        protected override void OnStart ()
		{
            // This relies on the constructor having already registered PushNotificationHandler.
            Registry.PushNotificationHandler().RegisterForPushEvents();
		}

		protected override void OnSleep ()
		{
		}

		protected override void OnResume ()
		{
		}
	}
}
