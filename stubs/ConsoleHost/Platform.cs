// Stand-in for the phone: an Android device running Xamarin.Forms, for the platform's part only (nothing is laid out
// or drawn). Platform services, the one main thread (a work queue with its timers and the animation ticker) and the
// system resources; and a wait until the app has finished what it started: nothing queued or running on the main
// thread, no async handler or HTTP request under way, no timer due (or due within 250 ms).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GaltaNia.Host
{
    public static class Platform
    {
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly List<(DateTime Due, TimeSpan Every, Func<bool> Tick)> timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        static readonly Ticks ticker = new Ticks();
        static readonly Stopwatch sinceWork = Stopwatch.StartNew();
        static readonly List<string> errors = new List<string>();
        static Thread main;
        static bool running;
        static int operations, requests;

        /// <summary>Run on the main thread after each piece of work, as renderers would follow the pages.</summary>
        public static Action Settle;

        /// <summary>How many async handlers wait for the user (open dialogs); those don't count as busy.</summary>
        public static Func<int> Waiting = () => 0;

        public static void Start()
        {
            lock (queue)
            {
                if (main != null)
                    return;
                main = new Thread(Loop) { IsBackground = true, Name = "main" };
            }
            Device.PlatformServices = new Services();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Resources());
            DiagnosticListener.AllListeners.Subscribe(new Http());
            main.Start();
        }

        public static void Post(Action work)
        {
            lock (queue)
            {
                queue.Enqueue(work);
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Runs work on the main thread and waits for it (a minute at most); its exception is thrown here.</summary>
        public static T Invoke<T>(Func<T> work)
        {
            if (Thread.CurrentThread == main)
                return work();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!done.Task.Wait(60000))
                throw new TimeoutException("the main thread is blocked");
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until the app is idle, seen so for 50 ms in a row, or until the bound; false if still busy then. An
        /// async handler still under way holds the wait only while the main thread ran something in the last 2 s.
        /// </summary>
        public static bool WaitIdle(int boundMs = 30000)
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < boundMs)
            {
                if (Busy())
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 50)
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        static bool Busy()
        {
            var waiting = Waiting();
            lock (queue)
                return queue.Count > 0 || running || ticker.On || requests > 0
                    || timers.Exists(t => t.Due <= DateTime.UtcNow.AddMilliseconds(250))
                    || operations > waiting && sinceWork.ElapsedMilliseconds < 2000;
        }

        /// <summary>Runs an action, keeping the error it throws for the screen.</summary>
        public static void Try(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { lock (errors) errors.Add(e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message); }
        }

        /// <summary>The errors thrown on the main thread since the last call.</summary>
        public static string[] TakeErrors()
        {
            lock (errors)
            {
                var all = errors.ToArray();
                errors.Clear();
                return all;
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context());
            while (true)
            {
                Action work;
                lock (queue)
                {
                    while ((work = Next()) == null)
                        Monitor.Wait(queue, ticker.On ? 16 : timers.Count == 0 ? Timeout.Infinite
                            : (int)Math.Clamp((timers.Min(t => t.Due) - DateTime.UtcNow).TotalMilliseconds + 1, 1, 60000));
                    running = true;
                }
                Try(work);
                Try(Settle);
                lock (queue)
                {
                    running = false;
                    sinceWork.Restart();
                }
            }
        }

        // Under the lock: queued work first, then a due timer, then an animation frame.
        static Action Next()
        {
            if (queue.Count > 0)
                return queue.Dequeue();
            var i = timers.FindIndex(t => t.Due <= DateTime.UtcNow);
            if (i >= 0)
            {
                var (_, every, tick) = timers[i];
                timers.RemoveAt(i);
                return () =>
                {
                    if (tick())
                        lock (queue) timers.Add((DateTime.UtcNow + every, every, tick));
                };
            }
            return ticker.On && ticker.Frame.ElapsedMilliseconds >= 16 ? ticker.Signal : null;
        }

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Platform.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;
        }

        class Ticks : Ticker
        {
            public readonly Stopwatch Frame = Stopwatch.StartNew();
            public volatile bool On;

            protected override void EnableTimer()
            {
                On = true;
                Frame.Restart();
                lock (queue) Monitor.PulseAll(queue);
            }

            protected override void DisableTimer() => On = false;

            public void Signal()
            {
                var step = (int)Frame.ElapsedMilliseconds;
                Frame.Restart();
                SendSignals(step);
            }
        }

        // Counts the HTTP requests under way from the events of .NET's HTTP handler.
        class Http : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }

            public void OnNext(KeyValuePair<string, object> e) =>
                Interlocked.Add(ref requests, e.Key == "System.Net.Http.Request" ? 1 : e.Key == "System.Net.Http.Response" ? -1 : 0);

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        /// <summary>The app's own storage (Xamarin.Forms keeps its image cache there): a folder of this run.</summary>
        class Store : IIsolatedStorageFile
        {
            static readonly string root = Directory.CreateTempSubdirectory("galtania-store").FullName;
            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class Resources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != main;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Ticker CreateTicker() => ticker;
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 14 : size == NamedSize.Medium ? 18 : size == NamedSize.Large ? 22 : 16;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no image loading");
            public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
            public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                lock (queue)
                {
                    timers.Add((DateTime.UtcNow + interval, interval, callback));
                    Monitor.PulseAll(queue);
                }
            }
        }
    }
}
