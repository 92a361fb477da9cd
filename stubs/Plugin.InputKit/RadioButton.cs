// Stand-in for the Xamarin.Forms.InputKit package (not served here): a single-choice group of radio buttons. A
// button shows its text with its state ("(x)" checked, "( )" not) and is checked by a tap.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        readonly Label _label = new Label();
        string _text;
        bool _isChecked;

        public RadioButton()
        {
            Children.Add(_label);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Click) });
        }

        public event EventHandler Clicked;

        public string Text { get => _text; set { _text = value; Show(); } }
        public object Value { get; set; }
        public double TextFontSize { get => _label.FontSize; set => _label.FontSize = value; }

        internal bool IsChecked { get => _isChecked; set { _isChecked = value; Show(); } }

        void Show() => _label.Text = (_isChecked ? "(x) " : "( ) ") + _text;

        void Click()
        {
            var group = this.Parent;
            while (group != null && !(group is RadioButtonGroupView))
                group = group.Parent;
            if (group is RadioButtonGroupView g)
                g.Select(this);
            else
                IsChecked = true;
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RadioButtonGroupView : StackLayout
    {
        /// <summary>The Value of the checked button; null before any is checked.</summary>
        public object SelectedItem => Buttons(this).FirstOrDefault(b => b.IsChecked)?.Value;

        internal void Select(RadioButton button)
        {
            foreach (var b in Buttons(this))
                b.IsChecked = b == button;
        }

        // The buttons may sit in the group itself or inside layouts within it.
        static IEnumerable<RadioButton> Buttons(Layout<View> layout) =>
            layout.Children.SelectMany(v => v is RadioButton b ? new[] { b }
                : v is Layout<View> inner ? Buttons(inner) : Enumerable.Empty<RadioButton>());
    }
}
