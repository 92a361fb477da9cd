using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.ProfileCrew.ViewModels;
using GaltaNia.Service.LocalizeService;
using GaltaNia.Model.Common.UI.Resources;
using GaltaNia.Foundation.Common.UI.Resources;
using GaltaNia.Model.Common.UI;
using GaltaNia.Service.NavigationService;
using GaltaNia.Foundation.Common.UI;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileDescriptionView : ContentView
    {
        public ProfileDescriptionView(string profileDescription, string experiance)
        {
            // Must run before any label access: the named labels are created by the compiled XAML
            // here and are null until then.
            InitializeComponent();

            // Null, empty or whitespace-only descriptions hide the label, so the stack shows no
            // blank line.
            if (!String.IsNullOrWhiteSpace(profileDescription))
            {
                DescriptionLabel.Text = profileDescription;
            }
            else
            {
                DescriptionLabel.IsVisible = false;
            }
            ExperianceLabel.Text = experiance;
        }
    }
}
