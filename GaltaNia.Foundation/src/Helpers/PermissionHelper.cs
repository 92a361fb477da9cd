/*
 * Asks the user for location, photo and camera access on platforms other than iOS; on iOS each
 * request method does nothing. The three request methods share one flow: check the status, show a
 * rationale alert when the platform suggests it, request the permission, then warn if the final
 * status is neither granted nor unknown. Exceptions are traced, not rethrown, so callers must
 * re-check the status themselves.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using System.Diagnostics;
using GaltaNia.Resources;

namespace GaltaNia.Helpers
{
	public static class PermissionHelper
	{
		public static async Task RequestLocationPermissionAsync(Page page)
		{
			try
			{
				if (Device.RuntimePlatform != Device.iOS)
				{
					// A status that is already granted skips both the request and the denial
					// alert.
					var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
					if (status != PermissionStatus.Granted)
					{
						if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
						{
							await page.DisplayAlert(Global.GaltaNiaNeedsLocationAccess, Global.InOrderForThisFeatureToWorkGaltaNiaNeedsLocationAccess, Global.Ok);
						}

						var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
						// If the result lacks the permission, the status read before the request
						// is kept.
						if (results.ContainsKey(Permission.Location))
						{
							status = results[Permission.Location];
						}
					}

					// Unknown is not treated as a refusal, so only Denied, Disabled or Restricted
					// shows the alert.
					if ((status != PermissionStatus.Unknown) && (status != PermissionStatus.Granted))
					{
						await page.DisplayAlert(Global.LocationAccessDenied, Global.CurrentFeatureMightNotWorkProperlyPleaseProvideLocationAccess, Global.Ok);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToLogString());
			}
		}

		/// <summary>
		/// Same flow as the location request, for photo gallery access.
		/// </summary>
		public static async Task RequestPhotosPermissionAsync(Page page)
		{
			try
			{
				if (Device.RuntimePlatform != Device.iOS)
				{
					var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
					if (status != PermissionStatus.Granted)
					{
						if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos))
						{
							await page.DisplayAlert(Global.GaltaNiaNeedsPhotoGalleryAccess, Global.InOrderForThisFeatureToWorkGaltaNiaNeedsPhotoGalleryAccess, Global.Ok);
						}

						var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
						if (results.ContainsKey(Permission.Photos))
						{
							status = results[Permission.Photos];
						}
					}

					if ((status != PermissionStatus.Unknown) && (status != PermissionStatus.Granted))
					{
						await page.DisplayAlert(Global.PhotoGalleryAccessDenied, Global.CurrentFeatureMightNotWorkProperlyPleaseProvidePhotoGalleryAccess, Global.Ok);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToLogString());
			}
		}

		/// <summary>
		/// Same flow as the location request, for camera access.
		/// </summary>
		public static async Task RequestCameraPermissionAsync(Page page)
		{
			try
			{
				if (Device.RuntimePlatform != Device.iOS)
				{
					var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
					if (status != PermissionStatus.Granted)
					{
						if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
						{
							await page.DisplayAlert(Global.GaltaNiaNeedsCameraAccess, Global.InOrderForThisFeatureToWorkGaltaNiaNeedsCameraAccess, Global.Ok);
						}

						var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
						if (results.ContainsKey(Permission.Camera))
						{
							status = results[Permission.Camera];
						}
					}

					if ((status != PermissionStatus.Unknown) && (status != PermissionStatus.Granted))
					{
						await page.DisplayAlert(Global.CameraAccessDenied, Global.CurrentFeatureMightNotWorkProperlyPleaseProvideCameraAccess, Global.Ok);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToLogString());
			}
		}

		/// <summary>
		/// Repeats the location request while access is missing and the platform still suggests a
		/// rationale. A first refusal that keeps the rationale asks again, and a refusal that turns
		/// it off ends the loop. On iOS it returns after one check.
		/// </summary>
		public static async Task AccessLocationAsync(Page page)
		{
			await RequestLocationPermissionAsync(page);
			if (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location) == PermissionStatus.Granted)
				return;
			if (Device.RuntimePlatform != Device.iOS && await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
				await AccessLocationAsync(page);
		}
	}
}
