/*
 * Builds a compiled-XAML view showing profile description and experience text, hiding the
 * description label when the description is null, empty or whitespace.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileDescriptionView : ContentView
    {
        public ProfileDescriptionView(string profileDescription, string experiance)
        {
            // Must run first so the XAML-named labels exist before they are assigned.
            InitializeComponent();

            if (!String.IsNullOrWhiteSpace(profileDescription))
            {
                DescriptionLabel.Text = profileDescription;
            }
            else
            {
                DescriptionLabel.IsVisible = false;
            }
            // Assigned without any check, so blank or null experience text still leaves the label
            // visible.
            ExperianceLabel.Text = experiance;
        }
    }
}
