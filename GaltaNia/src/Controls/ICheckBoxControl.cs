/*
 * Contract for a checkable control with a binding context and a checked-state setter.
 */
namespace GaltaNia.Controls
{
    public interface ICheckBoxControl
    {
        bool Checked { get; set; }
        object BindingContext { get; set; }

        void SetChecked(bool value);
    }
}
