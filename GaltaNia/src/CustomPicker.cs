using Xamarin.Forms;

namespace GaltaNia
{
	/// <summary>
	/// Custom picker.
	/// </summary>
	public class CustomPicker:Picker
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:GaltaNia.CustomPicker"/> class.
        /// </summary>
        public CustomPicker(){ }
    }
}
