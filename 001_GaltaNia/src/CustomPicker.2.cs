using Xamarin.Forms;
namespace GaltaNia
{
	/// <summary>
	/// Plain Picker subclass, kept as its own type so a platform renderer or style can target it.
	/// </summary>
	public class CustomPicker:Picker
	{
		public CustomPicker(){ }
	}
}
