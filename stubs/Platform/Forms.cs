// Plain stand-in for the Xamarin.Forms platform (Forms.Init and the renderers of a phone head): no
// Xamarin.Forms platform for this machine is served. Init sets Device.PlatformServices and the
// system resources so that App and its XAML run on net10.0, and starts the main (UI) thread with
// its SynchronizationContext, as a phone has: what the user does runs there (Run), and so do the
// continuations of the app's awaits. Show marks the page in front as shown by a platform, as a
// renderer does, so that DisplayAlert and DisplayActionSheet are sent.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Platform
{
    public static class Forms
    {
        static readonly MainThread _mainThread = new MainThread();

        public static void Init()
        {
            _mainThread.Start();
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // A phone gives every app its own data folder; here it may not exist yet.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));
        }

        /// <summary>
        /// Runs on the main thread and waits for it, as a tap or a key press does on a phone.
        /// </summary>
        public static void Run(Action action) => _mainThread.Send(_ => action(), null);

        public static T Run<T>(Func<T> func)
        {
            var result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        internal static bool IsMainThread => Thread.CurrentThread == _mainThread.Thread;

        internal static void BeginInvoke(Action action) => _mainThread.Post(_ => action(), null);

        public static void Show(Application app)
        {
            Enable(app.MainPage);
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Enable(app.MainPage);
            };
        }

        static void Enable(Page page)
        {
            if (page != null)
                page.IsPlatformEnabled = true;
        }
    }

    // One thread that runs, one after another, what is posted to it.
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

        public Thread Thread { get; private set; }

        public void Start()
        {
            if (Thread != null)
                return;
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        callback(state);
                    }
                    catch (Exception e)
                    {
                        // What the app leaves unhandled (an async void that throws) is reported,
                        // and the thread goes on.
                        Console.Error.WriteLine(e);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Forms.IsMainThread;
        public string RuntimePlatform => "Console";
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Forms.BeginInvoke(action);
        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", string.Empty);
        }
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() => Environment.Exit(0);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                Forms.BeginInvoke(() =>
                {
                    if (!callback())
                        timer.Dispose();
                });
            }, null, interval, interval);
        }
    }

    class TimerTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer() => _timer = new Timer(_ => Forms.BeginInvoke(() => SendSignals()), null, 0, 16);
        protected override void DisableTimer() => _timer?.Dispose();
    }

    // The app's own store (the image cache of UriImageSource), in a folder of its data folder.
    class IsolatedStorageFile : IIsolatedStorageFile
    {
        readonly string _raiz = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "isolated");

        string Caminho(string path) => Path.Combine(_raiz, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Caminho(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Caminho(path), mode, access, share));
    }
}
