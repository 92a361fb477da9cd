/*
 * Image storage contract keyed by name: synchronous and async save, a lookup that returns a
 * String, async delete, and saving from a supplied Stream.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia
{
	public interface IFile
	{
		void SaveImage(String name);
		String GetImage(String name);
		Task SaveImageAsync(String name);
		Task DeleteImageAsync(String name);
		Task SaveImageFromGallery(String name, Stream input);
	}
}
