/*
 * Builds a horizontal row with a text label on the left and a Messier16 Checkbox on the right,
 * kept in step with the bindable Checked and Label properties. Property changes run static
 * callbacks that update the inner views through SetChecked and SetTitle. Taps on the label or on
 * the row flip the inner checkbox. Its CheckedChanged handler copies the state into Checked and,
 * only when that value actually changes, raises the Changed event with the checkbox as the sender.
 */
using Messier16.Forms.Controls;
using CheckedChangedEventArgs = Messier16.Forms.Controls.CheckedChangedEventArgs;
using System;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    public class CheckboxWithLabel : ContentView, ICheckBoxControl
    {
        #region Delegates
        /// <summary>
        /// Has the same shape as EventHandler; subscribers receive the Messier16
        /// CheckedChangedEventArgs typed as EventArgs.
        /// </summary>
        public delegate void OnChanged(object sender, EventArgs e);
        #endregion

        #region Events
        /// <summary>
        /// Raised only when the checkbox reports a state that differs from Checked. A change that
        /// starts by setting Checked reaches the handler with Checked already equal, so it does not
        /// raise this event.
        /// </summary>
        public event OnChanged Changed;
        #endregion

        #region Private Vars
        /// <summary>
        /// Read once per type from the "Primary" application resource, so Application.Current must
        /// hold that Color before the first instance is created.
        /// </summary>
        private readonly static Color _PrimaryColor;
        private Checkbox _CheckBox;

        private Label _Label;
        #endregion

        #region Bindable Properties
        public static readonly BindableProperty CheckedProperty;
        public static readonly BindableProperty LabelProperty;
        #endregion

        #region Constructor
        static CheckboxWithLabel()
        {
            /* Bindable Creation */
            CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(bool), false, BindingMode.TwoWay, propertyChanged: OnCheckChanged);
            LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(string), null, BindingMode.TwoWay, propertyChanged: OnLabelChanged);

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
        #endregion

        #region Constructor Method
        public CheckboxWithLabel()
        {
            StackLayout _Parent = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Marks the row layout as headless so Xamarin.Forms can leave it out of the native
            // view hierarchy.
            CompressedLayout.SetIsHeadless(_Parent, true);

            /* Label Creation */
            _Label = new Label()
            {
                ClassId = ClassId,
                Text = Label,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };

            // A tap on the text flips the inner checkbox; Checked then follows through
            // CheckBox_CheckedChanged.
            _Label.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => _CheckBox.Checked = !_CheckBox.Checked)
            });

            // Applies the same toggle to taps on the row itself.
            _Parent.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => _CheckBox.Checked = !_CheckBox.Checked)
            });

            /* Add to Parent */
            _Parent.Children.Add(_Label);

            // Created after the recognizers, whose lambdas read this field only when a tap runs,
            // by which point it is assigned.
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
            _Parent.Children.Add(_CheckBox);

            /* Set Content */
            Content = _Parent;
        }

        /// <summary>
        /// Example: with Checked false, a tap makes the box true. The handler sees true != false
        /// and sets Checked to true, and OnCheckChanged calls SetChecked(true) on the already-true
        /// box. Changed is then raised with the box as the sender.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (Checked != e.Checked)
            {
                Checked = e.Checked;
                Changed?.Invoke(sender, e);
            }
        }
        #endregion

        #region Property Methods
        private static void OnCheckChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Convert.ToBoolean unboxes the value the binding system passes in before it goes to
            // the inner box.
            if (oldValue != newValue)
                (bindable as CheckboxWithLabel).SetChecked(System.Convert.ToBoolean(newValue));
        }

        private static void OnLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {

            // Convert.ToString maps null to an empty string, so clearing Label blanks the label.
            if (oldValue != newValue)
                (bindable as CheckboxWithLabel).SetTitle(System.Convert.ToString(newValue));
        }
        #endregion

        #region Logic Methods
        /// <summary>
        /// Updates only the inner label; the Label property keeps its previous value.
        /// </summary>
        public void SetTitle(string title)
        {
            _Label.Text = title;
        }

        /// <summary>
        /// Sets only the inner box; Checked and Changed respond only if the box reports the change.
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
