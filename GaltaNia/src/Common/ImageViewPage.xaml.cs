/*
 * Shows one image full-page with its title and an optional relative time, dimming unverified
 * images; its cancel button pops the modal stack, so the page must be shown modally.
 */
using System;
using GaltaNia.Helpers;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace GaltaNia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewPage : ContentPage
    {
        public ImageViewPage(ImageSource imageSource, string title, DateTime? date = null, bool IsVerified = false)
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked));

            ImageControl.Source = imageSource;
            NameLabel.Text = title;

            this.Title = title;

            // Unverified images are drawn at 60% opacity; verified ones keep their default
            // opacity.
            if (!IsVerified)
                ImageControl.Opacity = 0.6;

            // With no date, the date label is left unchanged.
            if (date != null)
            {
                DateLabel.Text = CommonHelper.TimeAgo(date.Value);
            }
        }


        public virtual async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }

}
