/*
 * Displays up to two reviews in one view, each made of a name, a date, a numeric rating and review
 * text, plus a switch that shows or hides the second review's block. Every public property is
 * backed by a BindableProperty whose change callback writes the new value straight into a named
 * element from the XAML, so an element only updates when its bound value actually changes. The
 * constructor must run InitializeComponent first so those named elements exist before any callback
 * touches them. Ratings are stored as doubles and shown as text with one decimal place.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewCellWithoutStars : ContentView
    {
        /// <summary>
        /// The default is null, and the change callback does not fire for a default value, so
        /// Name1Label keeps whatever text the XAML gives it until a different value is set.
        /// </summary>
        public static readonly BindableProperty Name1Property = BindableProperty.Create(
            propertyName: "Name1",
            returnType: typeof(string),
            declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetName1(newValue));
        public string Name1
        {
            get => (string)GetValue(Name1Property);
            set => SetValue(Name1Property, value);
        }
        /// <summary>
        /// Convert.ToString turns a null value into an empty string, so clearing the property
        /// blanks the label rather than throwing.
        /// </summary>
        void SetName1(object value) => Name1Label.Text = Convert.ToString(value);
        public static readonly BindableProperty Date1Property = BindableProperty.Create(
            propertyName: "Date1",
            returnType: typeof(string),
            declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetDate1(newValue));
        public string Date1
        {
            get => (string)GetValue(Date1Property);
            set => SetValue(Date1Property, value);
        }
        /// <summary>
        /// Unlike the name and review, the date is written to the element's Title, not its Text.
        /// </summary>
        void SetDate1(object value) => 
            Date1Label.Title = Convert.ToString(value);
        public static readonly BindableProperty Rating1Property = BindableProperty.Create(
            propertyName: "Rating1",
            returnType: typeof(double),
            declaringType: typeof(ReviewCellWithoutStars), defaultValue: 0.0,
            propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetRating1(newValue));
        public double Rating1
        {
            // Reads through SafeConvert and GetValueOrDefault, so a stored value that yields no
            // double comes back as 0.
            get => SafeConvert.ToDouble(GetValue(Rating1Property)).GetValueOrDefault();
            set => SetValue(Rating1Property, value);
        }
        void SetRating1(object value)
        {
            // "N1" formats to one decimal with the current culture's separators, so 4 becomes
            // "4.0" and 1234.5 becomes "1,234.5" under an English culture; a conversion with no
            // result becomes 0 and shows "0.0".
            var myFormattedText = SafeConvert.ToDouble(value).GetValueOrDefault().ToString("N1");
            SfRating1.Text = String.IsNullOrEmpty(myFormattedText) ? "0" : myFormattedText;
        }
        public static readonly BindableProperty Review1Property = BindableProperty.Create(
        propertyName: "Review1",
        returnType: typeof(string),
        declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
        propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetReview1(newValue));
        public string Review1
        {
            get => (string)GetValue(Review1Property);
            set => SetValue(Review1Property, value);
        }
        void SetReview1(object value) => 
            Review1Label.Text = Convert.ToString(value);
        public static readonly BindableProperty Name2Property = BindableProperty.Create(
            propertyName: "Name2",
            returnType: typeof(string),
            declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetName2(newValue));
        public string Name2
        {
            get => (string)GetValue(Name2Property);
            set => SetValue(Name2Property, value);
        }
        void SetName2(object value) => Name2Label.Text = Convert.ToString(value);
        public static readonly BindableProperty Date2Property = BindableProperty.Create(
           propertyName: "Date2",
           returnType: typeof(string),
           declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
           propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetDate2(newValue));
        public string Date2
        {
            get => (string)GetValue(Date2Property);
            set => SetValue(Date2Property, value);
        }
        void SetDate2(object value) =>
            Date2Label.Title = Convert.ToString(value);
        /// <summary>
        /// Handled the same way as Rating1, but the formatted text goes to SfRating2.
        /// </summary>
        public static readonly BindableProperty Rating2Property = BindableProperty.Create(
         propertyName: "Rating2",
         returnType: typeof(double),
         declaringType: typeof(ReviewCellWithoutStars), defaultValue: 0.0,
         propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetRating2(newValue));
        public double Rating2
        {
            get => SafeConvert.ToDouble(GetValue(Rating2Property)).GetValueOrDefault();
            set => SetValue(Rating2Property, value);
        }
        void SetRating2(object value)
        {
            var myFormattedText = SafeConvert.ToDouble(value).GetValueOrDefault().ToString("N1");
            SfRating2.Text = String.IsNullOrEmpty(myFormattedText) ? "0" : myFormattedText;
        }
        public static readonly BindableProperty Review2Property = BindableProperty.Create(
        propertyName: "Review2",
        returnType: typeof(string),
        declaringType: typeof(ReviewCellWithoutStars), defaultValue: default(string),
        propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetReview2(newValue));
        public string Review2
        {
            get => (string)GetValue(Review2Property);
            set => SetValue(Review2Property, value);
        }
        void SetReview2(object value) => 
            Review2Label.Text = Convert.ToString(value);
        /// <summary>
        /// Defaults to true, and the callback is skipped for the default, so Review2Stack keeps its
        /// XAML visibility until the value changes; only a change, such as setting false, reaches
        /// the stack.
        /// </summary>
        public static readonly BindableProperty ShowReview2Property = BindableProperty.Create(
        propertyName: "ShowReview2",
        returnType: typeof(bool),
        declaringType: typeof(ReviewCellWithoutStars), defaultValue: true,
        propertyChanged: (bindable, oldValue, newValue) => ((ReviewCellWithoutStars)bindable).SetShowReview2(newValue));
        public bool ShowReview2
        {
            get => (bool)GetValue(ShowReview2Property);
            set => SetValue(ShowReview2Property, value);
        }
        void SetShowReview2(object value)
        {
            // A value that SafeConvert cannot turn into a bool gives false, which hides the second
            // review.
            Review2Stack.IsVisible = SafeConvert.ToBoolean(value).GetValueOrDefault();
        }
        /// <summary>
        /// InitializeComponent builds the XAML tree and assigns the named fields that every change
        /// callback above relies on.
        /// </summary>
        public ReviewCellWithoutStars ()
		{
			InitializeComponent ();
		}
	}
}
