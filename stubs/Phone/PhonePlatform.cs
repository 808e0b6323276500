// Stand-in for the phone that hosts the app: the host's part that the Android head would do. It gives
// Xamarin.Forms its platform services (runtime platform Android, timers, main-thread calls, opening an
// address prints "[open] uri"), the system resources, and answers alerts by printing them. All app code
// runs on one thread, the phone's main thread, through PhoneLoop.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The main thread's queue. Async void methods (the app's event handlers) count as outstanding
    /// until they finish, so the phone knows when the app is quiet.
    /// </summary>
    public class PhoneLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int outstanding;
        public Thread MainThread { get; } = Thread.CurrentThread;
        public Action AfterEachItem { get; set; }
        public TextWriter Output { get; set; }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        /// <summary>
        /// Queues the callback and returns at once. The SynchronizationContext contract has Send
        /// run the callback synchronously and return only after it finishes.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref outstanding);
        public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);
        public override SynchronizationContext CreateCopy() => this;

        public void Invoke(Action action) => queue.Add(action);

        void RunOne(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Output.WriteLine("[error] " + ex.GetType().Name + ": " + ex.Message);
            }
            AfterEachItem?.Invoke();
        }

        /// <summary>Runs queued work until nothing is queued or outstanding, or until the limit.</summary>
        public void RunUntilQuiet(TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end)
            {
                if (queue.TryTake(out var action, 50))
                    RunOne(action);
                else if (Volatile.Read(ref outstanding) <= 0 && queue.Count == 0)
                    return;
            }
        }

        /// <summary>Runs queued work for the whole time given.</summary>
        public void RunFor(TimeSpan time)
        {
            var end = DateTime.UtcNow + time;
            while (DateTime.UtcNow < end)
            {
                if (queue.TryTake(out var action, 50))
                    RunOne(action);
            }
        }
    }

    public class PhonePlatform : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly PhoneLoop loop;
        readonly TextWriter output;

        PhonePlatform(PhoneLoop loop, TextWriter output)
        {
            this.loop = loop;
            this.output = output;
        }

        /// <summary>Sets up Xamarin.Forms for the app on the calling thread, which becomes the main thread.</summary>
        public static PhoneLoop Init(TextWriter output)
        {
            var loop = new PhoneLoop { Output = output };
            SynchronizationContext.SetSynchronizationContext(loop);
            var platform = new PhonePlatform(loop, output);
            Device.PlatformServices = platform;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, alert) =>
            {
                output.WriteLine($"[alert] {alert.Title}: {alert.Message}");
                // Every alert is answered at once with true, the accept result, whereas Android
                // waits for the user to press a button.
                alert.SetResult(true);
            });
            return loop;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.MainThread;
        /// <summary>
        /// Always Light, whereas Android reports the system's dark or light setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Invoke(action);

        public Ticker CreateTicker() => new PhoneTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                default: return 16;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Always throws, whereas Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => output.WriteLine("[open] " + uri.OriginalString);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Invoke(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every native view measures 100 by 40, whatever the view and the constraints, whereas an
        /// Android renderer measures the real control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class PhoneTicker : Ticker
        {
            readonly PhoneLoop loop;
            Timer timer;
            public PhoneTicker(PhoneLoop loop) { this.loop = loop; }
            protected override void EnableTimer() => timer = new Timer(_ => loop.Invoke(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }
    }
}
