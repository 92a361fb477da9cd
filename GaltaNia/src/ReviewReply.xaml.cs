/*
 * A Xamarin.Forms content view whose three properties pass an image source and two strings
 * straight to its XAML controls, keeping no state themselves.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewReply : ContentView
    {
        public ImageSource ReplyImageSource
        {
            get { return ImageCustomer.Source; }
            set
            {
               ImageCustomer.Source = value;
            }
        }

        public string ReplyCustomerName
        {
            get { return lblReplyCustomerName.Text; }
            set { lblReplyCustomerName.Text = value; }
        }

        public string ReplyReviewText
        {
            get { return lblCustomerReviewTxt.Text; }
            set { lblCustomerReviewTxt.Text = value; }
        }

        public ReviewReply()
        {
            // Creates the named controls, so any property access before this call would
            // dereference null.
            InitializeComponent();
        }
    }
}
