using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GaltaNia.Data;
using GaltaNia.Data.Sqlite;
using GaltaNia.Identity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaltaNia.Tests
{
    /// <summary>
    /// The least of a phone that the app's services need: Xamarin.Forms' platform services, and
    /// the registrations App makes, with the local database in a fresh folder of this run.
    /// </summary>
    static class Platform
    {
        static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("galtania-tests").FullName);
            Device.PlatformServices = new Services();
            Registry.Register<ISqliteConnectionProvider, SqliteConnectionProvider>();
            Registry.Register<Api.ApiService>();
            Registry.Register<AuthenticationService>();
            Registry.Register<XtsDbContext>();
            Registry.Register<InMemoryDb>();
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}
