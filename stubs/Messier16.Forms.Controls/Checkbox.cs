// Stand-in for the Messier16.Forms.Controls package (not served here): a checkbox that keeps its state, raises
// CheckedChanged on each change and toggles when tapped; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Messier16.Forms.Controls
{
    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool value) { Checked = value; }
        public bool Checked { get; }
    }

    public class Checkbox : View
    {
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool),
            typeof(Checkbox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Checkbox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)));

        public Checkbox()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Checked = !Checked) });
        }

        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public Color CheckboxBackgroundColor { get; set; }
        public Color TickColor { get; set; }
    }
}
