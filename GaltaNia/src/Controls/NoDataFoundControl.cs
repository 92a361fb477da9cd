/*
 * Builds an empty-state panel that stacks an image, a heading label and a message label from top
 * to bottom, in the order they are added. The Image, NoFound and NotFoundMessage properties read
 * and write those child views directly, so they work only after the constructor has created them.
 */
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    public class NoDataFoundControl : StackLayout
    {
        public Image NoFoundImage { get; set; }

        private Label NoFoundLable { get; set; }

        private Label NoFoundMessageLable { get; set; }

        public ImageSource Image { get { return NoFoundImage.Source; } set { NoFoundImage.Source = value; } }

        public string NoFound { get { return NoFoundLable.Text; } set { NoFoundLable.Text = value; } }

        public string NotFoundMessage { get { return NoFoundMessageLable.Text; } set { NoFoundMessageLable.Text = value; } }

        public NoDataFoundControl()
        {
            Padding = 10;
            NoFoundImage = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 90,
                WidthRequest = 90,
            };

            // Its Style is looked up under the SubHeading key in the application's resources; if
            // the app has not defined that key, the lookup throws and the control cannot be
            // constructed.
            NoFoundLable = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SubHeading"],
                TextColor = Color.Black,
            };

            NoFoundMessageLable = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                TextColor = Color.Black,
            };

            Children.Add(NoFoundImage);
            Children.Add(NoFoundLable);
            Children.Add(NoFoundMessageLable);
        }
    }
}
