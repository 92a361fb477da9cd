/*
 * Shows an image with an editable description and a remove button. The Source and Description
 * bindable properties copy their values into DisplayImage and DescriptionEditor through their
 * change callbacks. Typing in the editor writes back into Description, so a two-way binding sees
 * the edits. Clicking remove passes this view to OnRemove.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Photo : ContentView
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(ImageSource), null, BindingMode.TwoWay, propertyChanged: ImageSourceChanged);
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        static void DescriptionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Photo photo = (Photo)bindable;
            // Convert.ToString turns a null value into an empty string, so clearing Description
            // empties the editor.
            photo.SetDescription(Convert.ToString(newValue));
        }

        private void SetDescription(string value)
        {
            DescriptionEditor.Text = value;
        }

        static void ImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Photo photo = (Photo)bindable;
            photo.SetImageSource((ImageSource)newValue);
        }

        private void SetImageSource(ImageSource newValue)
        {
            DisplayImage.Source = newValue;
        }                

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create("Description", typeof(string), typeof(string), null, BindingMode.TwoWay, propertyChanged: DescriptionChanged);
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public Action<Photo> OnRemove { get; set; }

        public ImageInfo ImageInfo { get; set; }

        public Photo()
        {
            InitializeComponent();

            RemoveButton.Clicked += RemoveButton_Clicked;
            DescriptionEditor.TextChanged += DescriptionEditor_TextChanged;
        }

        private void DescriptionEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Going through SetValue reaches bindings. DescriptionChanged then sets the editor's
            // Text to the same string, and because that value is unchanged, no further change
            // event fires and the round trip stops.
            SetValue(DescriptionProperty, e.NewTextValue);
        }

        private void RemoveButton_Clicked(object sender, EventArgs e)
        {
            // Without a callback the click does nothing, and the view never removes itself.
            if (OnRemove != null)
                OnRemove(this);
        }
    }
}
