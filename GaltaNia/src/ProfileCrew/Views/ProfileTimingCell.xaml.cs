/*
 * Shows one job timing entry by binding the model and copying its short day name, start and end
 * into the view's named controls.
 */
using System.Resources;
using GaltaNia.Crews;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileTimingCell : ContentView
    {
        public ProfileTimingCell(CrewJobTimingModel model)
        {
            // Must run first, because it creates the named controls used below.
            InitializeComponent();
			BindingContext = model;
            // The short day name comes from the GetSmallName extension.
            lblDayName.Text = model.Day.GetSmallName();
			// Copied once at construction, so these assignments don't track later model changes.
			timePickerFrom.Text = model.Start;
			timePickerTo.Text = model.End;
        }
    }
}
