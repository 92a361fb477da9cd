using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// An entry for a number: Value is what the text parses to (0 when it does not parse), and the
    /// text shows Value in ValueFormat (e.g. "N2") whenever the entry is not being typed in.
    /// </summary>
    public class NumericEntry : Entry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(decimal), typeof(NumericEntry), 0m, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((NumericEntry)bindable).ShowValue());

        public static readonly BindableProperty ValueFormatProperty = BindableProperty.Create(nameof(ValueFormat), typeof(string), typeof(NumericEntry), "N0",
            propertyChanged: (bindable, oldValue, newValue) => ((NumericEntry)bindable).ShowValue());

        bool _Showing;

        public NumericEntry()
        {
            Keyboard = Keyboard.Numeric;
            TextChanged += (sender, e) =>
            {
                // Only typed text sets Value; the formatted text written by ShowValue does not.
                if (_Showing)
                    return;
                decimal.TryParse(e.NewTextValue, out var value);
                Value = value;
            };
            Unfocused += (sender, e) => ShowValue();
            ShowValue();
        }

        public decimal Value { get { return (decimal)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        public string ValueFormat { get { return (string)GetValue(ValueFormatProperty); } set { SetValue(ValueFormatProperty, value); } }

        void ShowValue()
        {
            if (IsFocused)
                return;
            _Showing = true;
            Text = Value.ToString(ValueFormat);
            _Showing = false;
        }
    }
}
