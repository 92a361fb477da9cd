/*
 * Runs the backend as a child process for the length of a using block and points the app at it.
 * The constructor takes a free loopback port and locates the built backend by walking up to the
 * solution folder. It starts the backend with optional configuration overrides, waits for its "Now
 * listening" line, then keeps reading its output on a background task into a locked buffer that
 * Output exposes. The URL goes into an environment variable only after the backend is listening.
 * Dispose kills the process tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace GaltaNia.Tests
{
    /// <summary>
    /// The server stand-in (stubs/Backend) on a free loopback port, fresh from its seed; the app is
    /// pointed at it through GALTANIA_SERVER_URL.
    /// </summary>
    sealed class Server : IDisposable
    {
        /// <summary>
        /// The seed customer's credentials, used by Platform.SignIn and the sign-in tests.
        /// </summary>
        public const string Email = "customer@galtania.test";
        public const string Password = "Customer#2026";

        readonly Process process;
        public string Url { get; }
        readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

        /// <summary>What the server printed after it started listening (the SMS texts it would send).</summary>
        public string Output { get { lock (output) return output.ToString(); } }

        public Server(params string[] settings)
        {
            // Binding port 0 makes the OS choose a free port. The listener is stopped at once so
            // the backend can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            var root = AppContext.BaseDirectory;
            // Walks up from the test output folder until it finds the solution file.
            while (!File.Exists(Path.Combine(root, "GaltaNia.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Relies on the backend having been built in Debug beforehand.
            var bin = Path.Combine(root, "stubs", "Backend", "bin", "Debug", "net10.0");
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = bin, RedirectStandardOutput = true };
            foreach (var arg in new[] { "Backend.dll", "--urls", Url.TrimEnd('/') })
                start.ArgumentList.Add(arg);
            // Each setting becomes a "--Key=Value" configuration argument, e.g.
            // "Mobile:Version=…".
            foreach (var setting in settings)
                start.ArgumentList.Add("--" + setting);
            process = Process.Start(start);
            string line;
            // Blocks until the backend reports it is listening, so the first request cannot arrive
            // too early. Lines printed before that point are not kept in Output.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("Now listening"))
            {
            }
            System.Threading.Tasks.Task.Run(() =>
            {
                for (string more; (more = process.StandardOutput.ReadLine()) != null;)
                    lock (output) output.AppendLine(more);
            });
            Environment.SetEnvironmentVariable("GALTANIA_SERVER_URL", Url);
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, and waiting for exit ensures the backend is
            // gone before the next test starts its own.
            process.Kill(true);
            process.WaitForExit();
        }
    }
}
