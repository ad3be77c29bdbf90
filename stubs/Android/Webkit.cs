// Stand-in for Android.Webkit, the device's web engine, without a network: a WebView keeps its back/forward
// history and calls its clients as a device does while pages load; the scripts it is given, the page's alert
// closing and what the page receives from a file chooser are written as lines to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Java.Interop;
using Uri = Android.Net.Uri;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IDownloadListener
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }

    public interface IWebResourceRequest
    {
        Uri Url { get; }

        bool IsForMainFrame { get; }
    }

    public enum ClientError
    {
        Unknown = -1
    }

    public class WebResourceError : Java.Lang.Object
    {
    }

    public class WebResourceResponse : Java.Lang.Object
    {
    }

    public class JsResult : Java.Lang.Object
    {
        public void Cancel() => Console.WriteLine("page: alert closed");
    }

    public class DownloadEventArgs : EventArgs
    {
        public string Url { get; set; }
        public string UserAgent { get; set; }
        public string ContentDisposition { get; set; }
        public string Mimetype { get; set; }
        public long ContentLength { get; set; }
    }

    public class WebBackForwardList : Java.Lang.Object
    {
        internal WebBackForwardList(int currentIndex) => CurrentIndex = currentIndex;

        public int CurrentIndex { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState
        {
            On,
            OnDemand,
            Off
        }

        PluginState pluginState = PluginState.Off;

        public bool AllowFileAccess { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36";

        public void SetPluginState(PluginState state) => pluginState = state;
    }

    public class CookieManager : Java.Lang.Object
    {
        readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
        readonly HashSet<WebView> acceptThirdParty = new HashSet<WebView>();

        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>
        /// Always true, where Android returns whatever SetAcceptCookie last set.
        /// </summary>
        public bool AcceptCookie() => true;

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept)
        {
            if (accept) acceptThirdParty.Add(webview);
            else acceptThirdParty.Remove(webview);
        }

        public void SetCookie(string url, string value)
        {
            var cookie = GetCookie(url);
            // Cookies are kept per host and appended as raw text, so setting k=1 then k=2 for one
            // host makes GetCookie give "k=1; k=2", where Android replaces a cookie of the same
            // name and honours path, domain and expiry attributes.
            cookies[new System.Uri(url).Host] = cookie == null ? value : cookie + "; " + value;
        }

        public string GetCookie(string url) => cookies.TryGetValue(new System.Uri(url).Host, out var cookie) ? cookie : null;

        public void Flush() => Console.WriteLine(
            $"cookies: flushed to storage, third-party cookies accepted by {acceptThirdParty.Count} web view(s)");
    }

    public static class URLUtil
    {
        public static string GuessFileName(string url, string contentDisposition, string mimeType)
        {
            var named = Regex.Match(contentDisposition ?? "", "filename=\"?([^\";]+)");
            var name = named.Success ? named.Groups[1].Value : System.Uri.UnescapeDataString(new System.Uri(url).AbsolutePath.Split('/').Last());
            name = name == "" ? "downloadfile" : name;
            // Without a dot the name always gets .bin here; Android picks the extension from
            // mimeType first, so a URL ending in report with application/pdf gives report.bin here
            // and report.pdf on a device.
            return name.Contains('.') ? name : name + ".bin";
        }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only these three extensions are known; any other gives null here.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["pdf"] = "application/pdf", ["jpg"] = "image/jpeg", ["png"] = "image/png"
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>
        /// Takes everything after the last dot, query included: a.pdf?v=2 gives pdf?v=2 here, where
        /// Android drops the query and gives pdf.
        /// </summary>
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url).TrimStart('.').ToLowerInvariant();

        public string GetMimeTypeFromExtension(string extension) => types.TryGetValue(extension, out var type) ? type : null;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }

        /// <summary>
        /// This base does nothing, while Android's forwards a main-frame error to the four-argument
        /// overload below.
        /// </summary>
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
        }

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        /// <summary>
        /// Returning false shows nothing here, since Alert ignores the result; Android then shows
        /// its own alert dialog.
        /// </summary>
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;

        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;

        public abstract class FileChooserParams : Java.Lang.Object
        {
        }
    }

    public class WebView : Android.Views.View
    {
        readonly List<(string Original, string Url)> history = new List<(string Original, string Url)>();
        readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        IDownloadListener downloadListener;
        int index = -1;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();

        public WebChromeClient WebChromeClient { get; private set; } = new WebChromeClient();

        public string Url => index < 0 ? null : history[index].Url;

        public string OriginalUrl => index < 0 ? null : history[index].Original;

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void SetDownloadListener(IDownloadListener listener) => downloadListener = listener;

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => javascriptInterfaces[interfaceName] = obj;

        public void RemoveJavascriptInterface(string name) => javascriptInterfaces.Remove(name);

        /// <summary>
        /// Prints the script instead of running it and never calls resultCallback, which Android
        /// calls with the script's result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => Console.WriteLine($"web view runs: {script}");

        public WebBackForwardList CopyBackForwardList() => new WebBackForwardList(index);

        public bool CanGoBack() => index > 0;

        public void GoBack()
        {
            if (CanGoBack()) Show(--index, null);
        }

        public void Reload()
        {
            if (index >= 0) Show(index, null);
        }

        public void LoadUrl(string url) => Load(url, url, null);

        void Load(string url, string landsOn, string failing)
        {
            if (url == "") return;

            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add((url, landsOn));
            Show(++index, failing);
        }

        /// <summary>
        /// Loads a history entry, calling the client as a device does; failing is the page or one of its resources.
        /// </summary>
        void Show(int entry, string failing)
        {
            var (original, url) = history[entry];
            // The whole load runs synchronously inside the caller, where a device calls these
            // client methods later on its UI thread.
            WebViewClient.OnPageStarted(this, original, null);
            WebViewClient.OnLoadResource(this, original);
            if (failing != null) WebViewClient.OnReceivedError(this, new ResourceRequest(failing, failing == original), new WebResourceError());
            WebViewClient.OnPageFinished(this, url);
        }

        /// <summary>
        /// The page's side: it follows a link to url, which the server may redirect to redirectedTo; the load of failing
        /// (url itself, or a resource of the page such as an image) fails.
        /// </summary>
        public void Follow(string url, string redirectedTo = null, string failing = null)
        {
            if (!WebViewClient.ShouldOverrideUrlLoading(this, new ResourceRequest(url))) Load(url, redirectedTo ?? url, failing);
        }

        /// <summary>
        /// The page's side: its script calls a method of an object added with AddJavascriptInterface, by its exported name.
        /// </summary>
        public void CallJavascriptInterface(string interfaceName, string method, params object[] args)
        {
            var target = javascriptInterfaces[interfaceName];
            target.GetType().GetMethods()
                .Single(m => m.GetCustomAttribute<ExportAttribute>()?.Name == method && m.IsDefined(typeof(JavascriptInterfaceAttribute)))
                .Invoke(target, args);
        }

        /// <summary>
        /// The page's side: its script calls alert(message).
        /// </summary>
        public void Alert(string message) => WebChromeClient.OnJsAlert(this, Url, message, new JsResult());

        /// <summary>
        /// The page's side: it opens a new window on url, which the new web view then follows.
        /// </summary>
        public void OpenWindow(string url)
        {
            var transport = new WebViewTransport();
            WebChromeClient.OnCreateWindow(this, false, true, new Message { Obj = transport, Target = () => transport.WebView.Follow(url) });
        }

        /// <summary>
        /// The page's side: a link starts a download.
        /// </summary>
        public void Download(string url) =>
            downloadListener?.OnDownloadStart(url, Settings.UserAgentString, "", "application/octet-stream", 0);

        /// <summary>
        /// The page's side: its file input asks for a file; what comes back is written as a line.
        /// </summary>
        public void ShowFileChooser() => WebChromeClient.OnShowFileChooser(this, new FileChooserCallback(), null);

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }

        class ResourceRequest : IWebResourceRequest
        {
            public ResourceRequest(string url, bool isForMainFrame = true)
            {
                Url = Uri.Parse(url);
                IsForMainFrame = isForMainFrame;
            }

            public Uri Url { get; }

            public bool IsForMainFrame { get; }
        }

        class FileChooserCallback : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value) => Console.WriteLine($"page receives: {value?.ToString() ?? "nothing"}");
        }
    }
}
