using Xamarin.Forms;
namespace GaltaNia
{
	/// <summary>
	/// Entry whose keyboard return key reads Done instead of the platform default.
	/// </summary>
	public class CustomEntryCell : Entry
	{
		public CustomEntryCell()
		{
			// Set in the constructor, so a value given in XAML or by the caller still replaces it.
			ReturnType = ReturnType.Done;
		}
	}
}
