/*
 * Exposes a review card's shown values as string and image properties that read and write their
 * controls directly, keeping no state of their own.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Review
    {
        public ImageSource ImageSource
        {
            set
            {
                ImageCrew.Source = value;
            }
            get { return ImageCrew.Source; }
        }

        public string CustomerName
        {
            set
            {
                lblCustomerName.Text = value;
            }
            get { return lblCustomerName.Text; }
        }

        public string RatingValue
        {
            set
            {
                // Parses with the current culture: null becomes 0, and non-numeric text throws
                // FormatException.
                RatingStar.Value = Convert.ToDouble(value);
            }
            // Round-trips through double, so setting "4.50" reads back as "4.5".
            get { return Convert.ToDouble(RatingStar.Value).ToString(); }
        }

        public string ReviewText
        {
            set
            {
                lblReviewTxt.Text = value;
            }
            get { return lblReviewTxt.Text; }
        }

        public string ReviewDate
        {
            set
            {
                lblReviewDate.Text = value;
            }
            get { return lblReviewDate.Text; }
        }

        public Review()
        {
            // Must run first, since every property reaches controls it creates.
            InitializeComponent();
        }
    }
}
