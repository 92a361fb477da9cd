/*
 * Shows a title in a label inside a frame whose background color is settable. Changes to the two
 * bindable properties reach the named XAML elements lblText and ContentFrame through their
 * propertyChanged callbacks, since Xamarin.Forms runs those callbacks only when a value actually
 * changes.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideInfoLabelViewControll : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            "Title", typeof(string), typeof(SideInfoLabelViewControll), default(string), propertyChanged: (bindable, oldValue, newValue) => ((SideInfoLabelViewControll)bindable).SetTitle(newValue));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        void SetTitle(object value)
        {
            // Convert.ToString turns a null title into an empty string rather than null.
            lblText.Text = Convert.ToString(value);
        }


        public static readonly BindableProperty FrameColorProperty = BindableProperty.Create(
            "FrameColor", typeof(Color), typeof(SideInfoLabelViewControll), null, propertyChanged: (bindable, oldValue, newValue) => ((SideInfoLabelViewControll)bindable).SetBGColor(newValue));

        public Color FrameColor
        {
            get { return (Color)GetValue(FrameColorProperty); }
            set { SetValue(FrameColorProperty, value); }
        }

        void SetBGColor(object value)
        {
            // The unboxing cast expects a Color, matching the property's declared type.
            ContentFrame.BackgroundColor = (Color)value;
        }

        public SideInfoLabelViewControll()
        {
            // This must run first so that lblText and ContentFrame exist before any property
            // callback touches them.
            InitializeComponent();
        }

    }
}
