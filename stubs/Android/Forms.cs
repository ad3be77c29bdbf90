// Stand-in for Xamarin.Forms' Android platform: Forms.Init, FormsAppCompatActivity, the renderers' base classes
// and [ExportRenderer]. It shows the app's pages as a device would, without a screen: the pages get Appearing and
// Disappearing, the registered renderers get their elements and load each new Source, animations run their frames
// while the main thread is idle, and an alert is written as one line on standard output.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static readonly FrameTicker ticker = new FrameTicker();

        public static void Init(Context activity, Bundle bundle)
        {
            var services = new AndroidPlatformServices();
            Device.PlatformServices = services;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        /// <summary>
        /// The device's side: the main thread is idle and draws the animations' frames until none is left.
        /// </summary>
        public static void RunFrames() => ticker.RunFrames();

        class FrameTicker : Ticker
        {
            bool running;

            protected override void EnableTimer() => running = true;

            protected override void DisableTimer() => running = false;

            public void RunFrames()
            {
                while (running) SendSignals(16);
            }
        }

        class AndroidPlatformServices : IPlatformServices, ISystemResourcesProvider
        {
            public bool IsInvokeRequired => false;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always light, where Xamarin.Forms on a device follows the system's dark or light
            /// setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            /// <summary>
            /// Runs the action at once on the calling thread, where Xamarin.Forms posts it to the
            /// main thread to run later.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            public Ticker CreateTicker() => ticker;

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            /// <summary>
            /// Task.Delay's continuations run on the thread pool in a console process, so callback
            /// runs off the calling thread, whereas Xamarin.Forms runs it on the main thread.
            /// </summary>
            public async void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                do await Task.Delay(interval);
                while (callback());
            }

            public IResourceDictionary GetSystemResources() => new ResourceDictionary();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                size == NamedSize.Micro ? 10 : size == NamedSize.Medium ? 17 : size == NamedSize.Large ? 22 : 14;

            // What this app never asks of the platform.
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        internal static readonly Dictionary<VisualElement, IVisualElementRenderer> Renderers = new Dictionary<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) =>
            Renderers.TryGetValue(bindable, out var renderer) ? renderer : null;
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        public WebViewRenderer(Context context) => Context = context;

        public Context Context { get; }

        public WebView Element { get; private set; }

        public AWebView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(oldElement, Element));
        }

        /// <summary>
        /// Sets no web view client or chrome client and loads nothing when an element is attached:
        /// only a later Source change reaches LoadUrl, while Xamarin.Forms' renderer installs its
        /// own clients and loads the current Source.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (Control == null) Control = new AWebView(Context);
            if (e.OldElement != null)
            {
                e.OldElement.ReloadRequested -= OnReloadRequested;
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            if (e.NewElement != null)
            {
                e.NewElement.ReloadRequested += OnReloadRequested;
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
            }
        }

        void OnReloadRequested(object sender, EventArgs e) => Control.Reload();

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only URL sources load; an HtmlWebViewSource is ignored here, though Xamarin.Forms
            // loads its HTML.
            if (e.PropertyName == WebView.SourceProperty.PropertyName && Element.Source is UrlWebViewSource source) Control.LoadUrl(source.Url);
        }

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.ReloadRequested -= OnReloadRequested;
                Element.PropertyChanged -= OnElementPropertyChanged;
            }
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        Application application;
        Page page;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (sender, alert) =>
            {
                // Every alert is answered with true at once, as if its accept button were pressed,
                // without waiting for a choice.
                Console.WriteLine($"dialog \"{alert.Title}\": {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(button => button != null))}]");
                alert.SetResult(true);
            });
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) Show(application.MainPage);
            };
            Show(application.MainPage);
        }

        /// <summary>
        /// Takes down the page shown before, then shows this one and gives each element that has a registered
        /// renderer a new renderer, with this activity as its Context.
        /// </summary>
        void Show(Page newPage)
        {
            if (page != null)
            {
                page.SendDisappearing();
                foreach (var renderer in Platform.Renderers.Values)
                {
                    renderer.Dispose();
                }
                Platform.Renderers.Clear();
            }

            page = newPage;
            var elements = new Element[] { page }.Concat(((IElementController)page).Descendants()).OfType<VisualElement>().ToList();
            foreach (var shown in elements.OfType<Page>())
            {
                shown.IsPlatformEnabled = true;
            }
            page.SendAppearing();

            foreach (var element in elements)
            {
                var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, this);
                if (renderer == null) continue;

                Platform.Renderers[element] = renderer;
                renderer.SetElement(element);
            }
        }

        public override void OnBackPressed()
        {
            if (!application.MainPage.SendBackButtonPressed()) base.OnBackPressed();
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// The stand-in device services in stubs/Shared need no activity.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
