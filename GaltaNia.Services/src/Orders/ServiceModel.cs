/*
 * One service a customer can pick for an order, with quantity, unit and pricing, plus display
 * strings built from them. A new instance defaults to one unit of "Each".
 */
using GaltaNia.Helpers;
using System;
using Xamarin.Forms;

namespace GaltaNia.Orders
{
    public class ServiceModel
    {
        public ServiceModel()
        {
            Unit = "Each";
            Quantity = 1;
        }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// Built on every read. The URL is AppSettings.ImagePath with ImagePath appended directly,
        /// with no separator added. An empty ImagePath returns an empty string, which
        /// Xamarin.Forms' implicit conversion turns into an ImageSource.
        /// </summary>
        public ImageSource ImageSource { get { return this.Source(); } }

        public bool IsSelected { get; set; }

        public decimal Quantity { get; set; }
        public string Unit { get; set; }

        public string UnitFormat { get { return UoMHelper.GetNumberFormat(Unit); } }
        public string ServiceType { get; set; }

        public bool IsMultiSelectable { get; set; }

        public int SortingOrder { get; set; }

        public string GroupName { get; set; }
        public double? TotalAmount { get; set; }
        public double? FixedRate { get; set; }
        public string DiscountPer { get; set; }

        public double? OrignalAmount { get;set; }
        public double? UnitPrice { get; set; }

        public bool ShowQuantityStep { get; set; }
        public string OrignalAmountDisplay
        {
            get {
                if (!OrignalAmount.HasValue)
                    return "";

                // Gives an empty string when there is no value; 250.5 shows as "Rs: 250.5", using
                // the double's default formatting.
                return Convert.ToString("Rs: "+OrignalAmount.ToString()); }
        
        }

        public string AmountDisplay
        {
            get
            {
                // A missing FixedRate shows a contact prompt instead of a price; 1200 shows as "
                // Rs: 1200", with a leading space.
                if (!FixedRate.HasValue)
                    return "Contact us for a price";

                return Convert.ToString(" Rs: " + FixedRate.ToString());
            }

        }
        ImageSource Source()
        {

            if (!string.IsNullOrEmpty(ImagePath))
            {
                return ImageSource.FromUri(new Uri(string.Format("{0}{1}", AppSettings.ImagePath, ImagePath)));
            }
            return string.Empty;
        }
    }
}
