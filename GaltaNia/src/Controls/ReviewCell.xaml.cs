/*
 * Displays two reviews in one view, each with a reviewer name, a date, a numeric rating and review
 * text, and a switch that shows or hides the second review. Every bindable property registers a
 * change callback that copies the new value into a child control declared in the XAML, so the
 * controls follow the properties one way. Xamarin.Forms raises these callbacks only when a value
 * actually changes. A property left at its default therefore never touches its control, which
 * keeps whatever the XAML gave it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewCell : ContentView
	{
		public ReviewCell()
		{
			// This must run before any property is set, because it creates the named child
			// controls that every change callback writes to.
			InitializeComponent();
		}

		/// <summary>
		/// The callback casts the bindable to ReviewCell, which holds because the property is
		/// registered with ReviewCell as its owner type.
		/// </summary>
		public static readonly BindableProperty Name1Property = BindableProperty.Create("Name1", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetName1(newValue); }, null, null);

		/// <summary>
		/// Convert.ToString turns a null binding into an empty string, so the label never gets a
		/// null Text.
		/// </summary>
		private void SetName1(object value) => Name1Label.Text = Convert.ToString(value);

		public string Name1 { get { return (string)GetValue(Name1Property); } set { SetValue(Name1Property, value); } }

		public static readonly BindableProperty Date1Property = BindableProperty.Create("Date1", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetDate1(newValue); }, null, null);

		/// <summary>
		/// The date is written to the control's Title rather than to a Text property.
		/// </summary>
		private void SetDate1(object value) => Date1Label.Title = Convert.ToString(value);

		public string Date1 { get { return (string)GetValue(Date1Property); } set { SetValue(Date1Property, value); } }

		/// <summary>
		/// With a default of 0, binding a rating of 0 raises no change, so SfRating1 keeps its XAML
		/// value until a different number arrives.
		/// </summary>
		public static readonly BindableProperty Rating1Property = BindableProperty.Create("Rating1", typeof(double), typeof(ReviewCell), (double)0, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetRating1(newValue); }, null, null);

		/// <summary>
		/// When SafeConvert returns null for the incoming value, the rating control is set to 0.
		/// </summary>
		private void SetRating1(object value) => SfRating1.Value = SafeConvert.ToDouble(value) ?? 0;

		/// <summary>
		/// The stored value goes back through SafeConvert, so the getter returns 0 whenever that
		/// conversion yields null.
		/// </summary>
		public double Rating1 { get { return SafeConvert.ToDouble(GetValue(Rating1Property)) ?? 0; } set { SetValue(Rating1Property, value); } }

		public static readonly BindableProperty Review1Property = BindableProperty.Create("Review1", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetReview1(newValue); }, null, null);

		private void SetReview1(object value) => Review1Label.Text = Convert.ToString(value);

		public string Review1 { get { return (string)GetValue(Review1Property); } set { SetValue(Review1Property, value); } }

		public static readonly BindableProperty Name2Property = BindableProperty.Create("Name2", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetName2(newValue); }, null, null);

		private void SetName2(object value) => Name2Label.Text = Convert.ToString(value);

		public string Name2 { get { return (string)GetValue(Name2Property); } set { SetValue(Name2Property, value); } }

		public static readonly BindableProperty Date2Property = BindableProperty.Create("Date2", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetDate2(newValue); }, null, null);

		private void SetDate2(object value) => Date2Label.Title = Convert.ToString(value);

		public string Date2 { get { return (string)GetValue(Date2Property); } set { SetValue(Date2Property, value); } }

		public static readonly BindableProperty Rating2Property = BindableProperty.Create("Rating2", typeof(double), typeof(ReviewCell), (double)0, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetRating2(newValue); }, null, null);

		/// <summary>
		/// This handles the second rating in the same way as the first, writing to SfRating2 and
		/// falling back to 0.
		/// </summary>
		private void SetRating2(object value) => SfRating2.Value = SafeConvert.ToDouble(value) ?? 0;

		public double Rating2 { get { return SafeConvert.ToDouble(GetValue(Rating2Property)) ?? 0; } set { SetValue(Rating2Property, value); } }

		public static readonly BindableProperty Review2Property = BindableProperty.Create("Review2", typeof(string), typeof(ReviewCell), null, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetReview2(newValue); }, null, null);

		private void SetReview2(object value) => Review2Label.Text = Convert.ToString(value);

		public string Review2 { get { return (string)GetValue(Review2Property); } set { SetValue(Review2Property, value); } }

		/// <summary>
		/// The default is true, so Review2Stack's visibility changes only after a binding first
		/// supplies false. Until then the stack keeps its XAML setting.
		/// </summary>
		public static readonly BindableProperty ShowReview2Property = BindableProperty.Create("ShowReview2", typeof(bool), typeof(ReviewCell), true, BindingMode.OneWay, null,
			(bindable, oldValue, newValue) => { ((ReviewCell)bindable).SetShowReview2(newValue); }, null, null);

		/// <summary>
		/// A null result from SafeConvert.ToBoolean hides the second review rather than showing it.
		/// </summary>
		private void SetShowReview2(object value) => Review2Stack.IsVisible = SafeConvert.ToBoolean(value) ?? false;

		/// <summary>
		/// Unlike the rating getters, this getter casts the stored value directly instead of
		/// passing it through SafeConvert.
		/// </summary>
		public bool ShowReview2 { get { return (bool)GetValue(ShowReview2Property); } set { SetValue(ShowReview2Property, value); } }
	}
}
