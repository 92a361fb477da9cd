/*
 * Builds a horizontal row with a title and a smaller, single-line description stacked on the left
 * and a Messier16 Checkbox on the right, and keeps the bindable Checked, Label and Description
 * properties in step with those inner views. Setting a property runs its static changed callback,
 * which passes the value to the matching inner view through SetChecked, SetTitle or
 * SetDescription. In the other direction, a tap on the text stack flips the inner checkbox. The
 * checkbox's CheckedChanged handler then writes the new state back into Checked, and an equality
 * check there stops that write from echoing back again.
 */
using Messier16.Forms.Controls;
using CheckedChangedEventArgs = Messier16.Forms.Controls.CheckedChangedEventArgs;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    public class CheckboxWithDescription : ContentView, ICheckBoxControl
    {
        #region Private Vars
        /// <summary>
        /// Shared by all instances and read once in the static constructor, so Application.Current
        /// must already hold a Color resource named "Primary" before the type is first used.
        /// </summary>
        private readonly static Color _PrimaryColor;
        /// <summary>
        /// Assigned after the tap command is built, but the command only reads it when a tap runs,
        /// and by then it is set.
        /// </summary>
        private Checkbox _CheckBox;

        private Label _Label;
        private Label _Description;
        #endregion

        #region Bindable Properties
        public static readonly BindableProperty CheckedProperty;
        public static readonly BindableProperty LabelProperty;
        public static readonly BindableProperty DescriptionProperty;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers the three bindable properties, each two-way and each with a callback that
        /// forwards changes to the inner views.
        /// </summary>
        static CheckboxWithDescription()
        {
            /* Bindable Creation */
            CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(bool), false, BindingMode.TwoWay, propertyChanged: OnCheckChanged);
            LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(string), null, BindingMode.TwoWay, propertyChanged: OnLabelChanged);
            DescriptionProperty = BindableProperty.Create("Description", typeof(string), typeof(string), null, BindingMode.TwoWay, propertyChanged: OnDescriptionChanged);

            /* Private Color Creation */
            _PrimaryColor = ((Color)Application.Current.Resources["Primary"]);
        }
        #endregion

        #region Public Properties
        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set { SetValue(CheckedProperty, value); }
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set { SetValue(LabelProperty, value); }
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set { SetValue(DescriptionProperty, value); }
        }
        #endregion

        #region Constructor Method
        /// <summary>
        /// Builds the view tree once. Label, Description and Checked are read while the instance is
        /// still being constructed, so values set afterwards reach the inner views only through the
        /// property-changed callbacks.
        /// </summary>
        public CheckboxWithDescription()
        {
            StackLayout _Parent = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout _Labels = new StackLayout()
            { 
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 3,
             };

            /* Label Creation */
            _Label = new Label()
            {
                ClassId = ClassId,
                Text = Label,
                TextColor = Color.Black
            };

            /* Description Creation */
            _Description = new Label()
            {
                ClassId = ClassId,
                Text = Description,
                FontSize = 11,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // A tap toggles the inner checkbox rather than Checked itself; Checked follows through
            // CheckBox_CheckedChanged when the checkbox reports the change.
            _Labels.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => _CheckBox.Checked = !_CheckBox.Checked)
            });

            /* Add to Parent */
            _Labels.Children.Add(_Label);
            _Labels.Children.Add(_Description);

            // The fixed width of 32 and EndAndExpand keep the box at the right end of the row,
            // after the expanding text stack.
            _CheckBox = new Checkbox()
            {
                ClassId = ClassId,
                Checked = Checked,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 32,
                CheckboxBackgroundColor = _PrimaryColor,
                TickColor = Color.White
            };

            /* Binding Changed */
            _CheckBox.CheckedChanged += CheckBox_CheckedChanged;

            /* Add to Parent */
            _Parent.Children.Add(_Labels);
            _Parent.Children.Add(_CheckBox);

            /* Set Content */
            Content = _Parent;
        }

        /// <summary>
        /// Copies the box state into Checked only when they differ. Example: a tap turns the box
        /// true while Checked is false, so Checked becomes true. OnCheckChanged then calls
        /// SetChecked(true) on a box that is already true, and any further report finds the values
        /// equal.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Checked != e.Checked)
                Checked = e.Checked;
        }
        #endregion

        #region Property Methods
        private static void OnCheckChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Convert.ToBoolean unboxes the object value that the binding system passes in before
            // it reaches the inner checkbox.
            if (oldValue != newValue)
                (bindable as CheckboxWithDescription).SetChecked(System.Convert.ToBoolean(newValue));
        }

        private static void OnLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {

            // Convert.ToString returns an empty string for null, so clearing Label blanks the
            // shown title.
            if (oldValue != newValue)
                (bindable as CheckboxWithDescription).SetTitle(System.Convert.ToString(newValue));
        }

        private static void OnDescriptionChanged(BindableObject bindable, object oldValue, object newValue)
        {

            if (oldValue != newValue)
                (bindable as CheckboxWithDescription).SetDescription(System.Convert.ToString(newValue));
        }
        #endregion

        #region Logic Methods
        /// <summary>
        /// Writes only to the inner label, so calling it directly changes the shown text but not
        /// the Label value.
        /// </summary>
        public void SetTitle(string title)
        {
            _Label.Text = title;
        }

        /// <summary>
        /// Like SetTitle, this leaves the Description property value unchanged. Long text is cut at
        /// the tail because of the label's LineBreakMode.
        /// </summary>
        public void SetDescription(string text)
        {
            _Description.Text = text;
        }

        /// <summary>
        /// Changes only the inner box; Checked catches up through CheckBox_CheckedChanged if the
        /// box reports the change.
        /// </summary>
        public void SetChecked(bool value)
        {
            _CheckBox.Checked = value;
        }
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Maps the interface's BindingContext onto the view's own BindingContext.
        /// </summary>
        object ICheckBoxControl.BindingContext { get { return this.BindingContext; } set { this.BindingContext = value; } }
        #endregion
    }
}
