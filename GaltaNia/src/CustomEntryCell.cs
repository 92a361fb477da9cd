using Xamarin.Forms;
namespace GaltaNia
{
	/// <summary>
	/// Custom entry cell. Sets the return type to Done by default
	/// </summary>
	public class CustomEntryCell : Entry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:GaltaNia.CustomEntryCell"/> class.
        /// </summary>
        public CustomEntryCell()
        {
            // Done labels the keyboard return key, which the app uses to close the keyboard after
            // typing.
            ReturnType = ReturnType.Done;
        }
    }
}
