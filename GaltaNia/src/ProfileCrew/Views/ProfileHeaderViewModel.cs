/*
 * Holds settable profile header values: an image source, name, numeric rating, review total as
 * text, and company.
 */
using Xamarin.Forms;

namespace GaltaNia.ProfileCrew.Views
{
    public class ProfileHeaderViewModel
    {
        public ImageSource ImageSource { get; set; }
        public string Name { get; set; }
        public double Ratings { get; set; }
        public string TotalReviews { get; set; }
        public string Company { get; set; }
    }
}
