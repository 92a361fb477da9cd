/*
 * Builds a tabbed page whose tabs are chosen once, in the constructor, from the network state at
 * that moment. When connected, it holds four tabs: Explore, ProjectPage, Message and Profile.
 * Otherwise it holds a single NoInternet page carrying its own message. On Android the tab bar is
 * placed at the bottom, and its color is read from the application's resources.
 */
using Xamarin.Forms;

namespace GaltaNia
{
    public class Main : TabbedPage
    {
        public Main()
        {
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);

            
            // The resource must exist and hold a Color, or building the page throws.
            BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];

            // Connectivity is checked only here, so the tabs do not change if the connection later
            // drops or returns.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                // The window title is set only on iOS, in both branches.
                if (Device.RuntimePlatform == "iOS")
                {
                    Title = "GaltaNia";
                }
                Padding = 0;                 
                base.Children.Add(new Explore()
                {
                    Icon = "explore.png",
                    Title = GaltaNia.Resources.Global.Explore
                });
                base.Children.Add(new Projects.ProjectPage()
                {
                    Icon = "projects.png"
                });

                base.Children.Add(new Message()
                {
                    Icon = "message.png",
                    Title = GaltaNia.Resources.Global.Message
                });


                base.Children.Add(new Profile()
                {
                    Icon = "profile.png",
                    Title = GaltaNia.Resources.Global.You
                });

            }
            else
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    Title = "GaltaNia";
                }
                Padding = 0;
                base.Children.Add(new NoInternet()
                {
                    Icon = "profile_support_active.png",
                    Title = "No Internet",
                    Message = "Oops, No Internet ! Please make sure internet is connected then try again."
                });
            }
        }
    }
}
