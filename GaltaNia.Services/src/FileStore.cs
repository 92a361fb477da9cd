using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(GaltaNia.FileStore))]

namespace GaltaNia
{
	/// <summary>
	/// The app's own IFile: pictures kept by name in an Images folder of the user's local
	/// application data; a picture not yet kept is fetched from AppSettings.ProfilePath.
	/// </summary>
	public class FileStore : IFile
	{
		static string PathOf(String name)
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Images");
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, name);
		}

		public void SaveImage(String name)
		{
			Task.Run(() => SaveImageAsync(name)).Wait();
		}

		/// <summary>
		/// The kept file's path, or null while the picture is not kept.
		/// </summary>
		public String GetImage(String name)
		{
			var path = PathOf(name);
			return File.Exists(path) ? path : null;
		}

		/// <summary>
		/// An unreachable store keeps nothing; callers then show the picture from its address.
		/// </summary>
		public async Task SaveImageAsync(String name)
		{
			try
			{
				using (var client = new HttpClient())
				using (var input = await client.GetStreamAsync(AppSettings.ProfilePath + name))
					await SaveImageFromGallery(name, input);
			}
			catch (HttpRequestException ex)
			{
				Logging.Logger.LogException("FileStore", ex);
			}
		}

		public Task DeleteImageAsync(String name)
		{
			File.Delete(PathOf(name));
			return Task.CompletedTask;
		}

		public async Task SaveImageFromGallery(String name, Stream input)
		{
			using (var output = File.Create(PathOf(name)))
				await input.CopyToAsync(output);
		}
	}
}
