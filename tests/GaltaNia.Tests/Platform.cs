using System;
using System.IO;
using GaltaNia.Host;
using Plugin.Connectivity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaltaNia.Tests
{
    /// <summary>
    /// The phone (stubs/ConsoleHost) with the local database in a fresh folder of this run. The app is started
    /// once, so its services are registered as App registers them; each test then begins signed out and online.
    /// </summary>
    static class Platform
    {
        static bool started;

        public static void Start()
        {
            if (!started)
            {
                started = true;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("galtania-tests").FullName);
                using (var phone = new Phone())
                    phone.Start();
            }
            Registry.AuthenticationService().Logout();
            CrossConnectivity.Current.IsConnected = true;
        }
    }
}
