// Stand-in for the Plugin.Media package (not served here): there is no camera; picking a photo gives the file the
// host was given (PhotoPath), else it is cancelled (null).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium }

    public enum CameraDevice { Rear, Front }

    public enum StorageAction { Create }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public bool RotateImage { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public bool? AllowCropping { get; set; }
        public bool SaveToAlbum { get; set; }
        public string Name { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public int JpegQuality { get; set; }
        public int? MaxWidthHeight { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        /// <summary>
        /// Returns the plain file stream with no rotation, unlike the package, which rotates the
        /// image.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();
        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<bool> RequestPermissionAsync(StorageAction action);
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);

        /// <summary>Host: the file the user picks from the gallery; null cancels the pick.</summary>
        string PhotoPath { get; set; }
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Gallery();

        class Gallery : IMedia
        {
            public string PhotoPath { get; set; }
            public Task<bool> Initialize() => Task.FromResult(true);
            public Task<bool> RequestPermissionAsync(StorageAction action) => Task.FromResult(true);
            public bool IsCameraAvailable => false;
            public bool IsTakePhotoSupported => false;
            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default) =>
                Task.FromResult<MediaFile>(null);

            /// <summary>
            /// The options are ignored, so the file is neither compressed nor resized, as the
            /// package would do according to CompressionQuality and PhotoSize.
            /// </summary>
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default) =>
                Task.FromResult(PhotoPath == null ? null : new MediaFile(PhotoPath));
        }
    }
}
