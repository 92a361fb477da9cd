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

        /// <summary>
        /// Signs the seed customer in on the Login page; returns the screen that follows.
        /// </summary>
        public static string SignIn(Phone phone, string password = Server.Password)
        {
            phone.Run("type EmailEntry " + Server.Email);
            phone.Run("type PasswordEntry " + password);
            return phone.Run("tap LoginButton");
        }
    }
}
