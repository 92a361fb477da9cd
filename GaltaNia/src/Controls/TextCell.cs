/*
 * Builds a tappable two-line cell in code: a bold title over a smaller grey description on a white
 * background. The labels follow the bindable properties through change callbacks, and each tap is
 * re-raised as OnTapped.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// A title over a description (a View, so it sits in a StackLayout); a tap raises OnTapped
    /// with the cell as sender.
    /// </summary>
    public class TextCell : ContentView
    {
        /// <summary>
        /// The callback runs only on a change, so a Title or Description that is never set leaves
        /// its label empty.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TextCell), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextCell)bindable).TitleLabel.Text = (string)newValue);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(TextCell), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextCell)bindable).DescriptionLabel.Text = (string)newValue);

        /// <summary>
        /// Field initializers run before the constructor, so both labels exist before Content
        /// places them or any binding sets their text.
        /// </summary>
        readonly Label TitleLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
        readonly Label DescriptionLabel = new Label { TextColor = Color.Gray, FontSize = 14 };

        public event EventHandler OnTapped;

        public TextCell()
        {
            Padding = new Thickness(10);
            BackgroundColor = Color.White;
            Content = new StackLayout { Spacing = 2, Children = { TitleLabel, DescriptionLabel } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => OnTapped?.Invoke(this, e);
            GestureRecognizers.Add(tap);
        }

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public string Description { get { return (string)GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }
    }
}
