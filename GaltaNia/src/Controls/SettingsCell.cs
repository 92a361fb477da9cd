/*
 * Builds a tappable settings row in code. Three labels sit side by side, their text and visibility
 * follow the bindable properties through change callbacks, and a tap gesture re-raises each tap as
 * OnTapped.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// One row of a settings list (a View, so it sits in a StackLayout): the title, its value and
    /// an arrow; a tap on the row raises OnTapped.
    /// </summary>
    public class SettingsCell : ContentView
    {
        /// <summary>
        /// These callbacks run only when a value changes, so a Title or Text left at its null
        /// default leaves its label empty.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SettingsCell), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SettingsCell)bindable).TitleLabel.Text = (string)newValue);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SettingsCell), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SettingsCell)bindable).TextLabel.Text = (string)newValue);

        /// <summary>
        /// Setting ShowArrow to its default of true fires no callback; the arrow is visible anyway,
        /// as a new Label is.
        /// </summary>
        public static readonly BindableProperty ShowArrowProperty = BindableProperty.Create(nameof(ShowArrow), typeof(bool), typeof(SettingsCell), true,
            propertyChanged: (bindable, oldValue, newValue) => ((SettingsCell)bindable).ArrowLabel.IsVisible = (bool)newValue);

        readonly Label TitleLabel = new Label { TextColor = Color.Black, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// EndAndExpand pushes the value to the right, next to the arrow, and TailTruncation cuts a
        /// long value with an ellipsis so the row stays on one line.
        /// </summary>
        readonly Label TextLabel = new Label { TextColor = Color.Gray, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.TailTruncation };
        readonly Label ArrowLabel = new Label { Text = ">", TextColor = Color.Gray, VerticalOptions = LayoutOptions.Center };

        public event EventHandler OnTapped;

        public SettingsCell()
        {
            Padding = new Thickness(10);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { TitleLabel, TextLabel, ArrowLabel } };
            var tap = new TapGestureRecognizer();
            // The sender is the cell, not the gesture recognizer.
            tap.Tapped += (sender, e) => OnTapped?.Invoke(this, e);
            GestureRecognizers.Add(tap);
        }

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }

        public bool ShowArrow { get { return (bool)GetValue(ShowArrowProperty); } set { SetValue(ShowArrowProperty, value); } }
    }
}
