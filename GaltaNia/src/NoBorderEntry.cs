/*
 * Entry subclass that adds no members or behavior; its constructor is empty.
 */
using Xamarin.Forms;

namespace GaltaNia
{
	public class NoBorderEntry : Entry
	{
		public NoBorderEntry()
		{
		}
	}
}
