/*
 * Android renderer for the shared CustomWebView: it sets up the native WebView with JavaScript,
 * DOM storage, file access and a script bridge registered as jsBridge. It then installs a page
 * client, a chrome client and a download listener. The page client relays page start and finish to
 * the Forms element as Navigating and Navigated events. On a main-frame error it hides the view
 * and steps back. It captures the login form's fields into JSBridge's static Username and Password
 * and saves them once the login page redirects to a URL containing Accueil, then refills the form
 * on later visits to the login page. The chrome client sends file chooser requests to MainActivity
 * through a camera-or-file chooser. Downloads are queued with the system DownloadManager.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using Java.Lang;
using Java.IO;
using Android.App;
using Android.Graphics;
using Android.Views;
using Java.Interop;
using Xamarin.Essentials;
using AndroidX.Core.Content;
using Environment = System.Environment;
using Uri = Android.Net.Uri;
using WebView = Android.Webkit.WebView;
using View = Android.Views.View;
using DotBlog;
using DotBlog.Renderer;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(DotBlog.Droid.Renderer.DotBlogRenderer))]
namespace DotBlog.Droid.Renderer
{
    /// <summary>
    /// Control is the native WebView created by the base renderer, and Element is cast to
    /// CustomWebView wherever its extra members are needed.
    /// </summary>
    public class DotBlogRenderer : WebViewRenderer
    {
        /// <summary>
        /// Gives pages a global invokeCSharpAction that forwards its argument through the jsBridge
        /// interface to JSBridge.InvokeAction; it is handed to JavascriptWebViewClient with a
        /// javascript: prefix.
        /// </summary>
        private const string JavascriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        /// <summary>
        /// Kept for CustomDownloadListener and for starting the viewer activity in SaveAndView.
        /// </summary>
        private Context _context;
        public bool Cookie_First_Time = false;

        /// <summary>
        /// Exposes the element as IWebViewController so JavascriptWebViewClient can raise
        /// SendNavigating and SendNavigated on it.
        /// </summary>
        public IWebViewController ElementController => Element;

        public DotBlogRenderer(Context context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Copies the native back-history state onto the element's CCanGoBack; OnPageStarted calls
        /// it on every navigation.
        /// </summary>
        public void UpdateCanGoBack()
        {
            ((CustomWebView)Element).CCanGoBack = Control.CanGoBack();
        }
        /// <summary>
        /// On detach it removes the bridge and cleans up the old element. On attach it wires every
        /// client and listener and loads the element's Uri last, so the first page already sees the
        /// bridge and clients.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Uses the same name the bridge is added under below, so the detached page can no
                // longer call into it.
                Control.RemoveJavascriptInterface("jsBridge");
                (e.OldElement as CustomWebView).Cleanup();
            }

            if (e.NewElement != null)
            {
                ((CustomWebView)e.NewElement).GoBackOnNativeEventListener += ((sender, args) => { Control.GoBack(); });

                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.DomStorageEnabled = true;
                Control.Settings.SetPluginState(WebSettings.PluginState.On);

                Control.Settings.AllowFileAccess = true;

                // The page client receives the renderer so it can raise navigation events and
                // update CCanGoBack.
                Control.SetWebViewClient(new JavascriptWebViewClient($"javascript: {JavascriptFunction}", this, Control));
                // The name must match the jsBridge used in JavascriptFunction and in the scripts
                // run by JavascriptWebViewClient.
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");

                Control.LongClickable = true;
                // The listener returns true, so long presses count as handled and the WebView's
                // own long-press handling does not run.
                Control.SetOnLongClickListener(new CustomLongClickListener());

                // Runs for both the older openFileChooser path and OnShowFileChooser; the page's
                // value callback is kept on MainActivity for when the chooser result arrives.
                Control.SetWebChromeClient(new MyWebChromeClient((uploadMsg, acceptType, capture) =>
                {

                    MainActivity.UploadMessage = uploadMsg;

                    Intent takePictureIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);

                    // Camera photos go to a Photos folder under the public DCIM directory, which
                    // is created if missing.
                    Java.IO.File path = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath + Java.IO.File.Separator + "Photos");
                    if (!path.Exists())
                    {
                        path.Mkdirs();
                    }
                    // Ticks make each name distinct per call, e.g. IMG_638000000000000000.jpg. The
                    // URI is kept on MainActivity so the capture's location is known after the
                    // chooser returns.
                    MainActivity.mCapturedImageURI = Uri.FromFile(new Java.IO.File(path.AbsolutePath + Java.IO.File.Separator + "IMG_" + System.DateTime.Now.Ticks.ToString() + ".jpg"));

                    takePictureIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, MainActivity.mCapturedImageURI);
                    Intent fileIntent = new Intent(Intent.ActionGetContent);
                    fileIntent.AddCategory(Intent.CategoryOpenable);
                    fileIntent.SetType("*/*");

                    // The chooser offers a picker for any file type, with the camera capture added
                    // as an extra choice through ExtraInitialIntents.
                    Intent chooserIntent = Intent.CreateChooser(fileIntent, "Sélection du document ...");
                    chooserIntent.PutExtra(Intent.ExtraInitialIntents, new Intent[] { takePictureIntent });

                    ((MainActivity)Context).StartActivityForResult(chooserIntent, MainActivity.FILECHOOSER_RESULTCODE);
                }));

                
                // Downloads started by the page go through CustomDownloadListener and the system
                // DownloadManager.
                Control.SetDownloadListener(new CustomDownloadListener(_context, this));

                // A null Uri loads an empty string instead.
                Control.LoadUrl(((CustomWebView)Element).Uri ?? "");
            }
        }

        /// <summary>
        /// When disposing, the element is cleaned up before the base renderer releases the native
        /// view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((CustomWebView)Element).Cleanup();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Guesses a file name from the URL, content disposition and MIME type, shows a toast on
        /// the main thread, then fetches and saves the file.
        /// </summary>
        private async void MWebview_Download(object sender, DownloadEventArgs e)
        {
            string fileName = Android.Webkit.URLUtil.GuessFileName(e.Url, e.ContentDisposition, e.Mimetype);

            Device.BeginInvokeOnMainThread(() =>
            {
                Android.Widget.Toast.MakeText(Application.Context, "Downloading File...", ToastLength.Long).Show();
            });

            await DownloadPdfFile(e, fileName);
        }

        /// <summary>
        /// Fetches the URL with HttpClient, passing the WebView's cookies and user agent so the
        /// server sees the same session. It buffers the whole body in memory, hands it to
        /// SaveAndView as a PDF, and shows a toast on any failure.
        /// </summary>
        private async Task DownloadPdfFile(DownloadEventArgs e, string fileName)
        {
            try { 
                HttpClientHandler clientHandler = new HttpClientHandler();

                // Reads the cookies the WebView holds for this URL.
                var cookies = CookieManager.Instance.GetCookie(e.Url);

                var client = new HttpClient(clientHandler);

                var http = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new System.Uri(e.Url)
                };

                http.Headers.Add(HttpRequestHeader.ContentLength.ToString(), e.ContentLength.ToString() ?? "");
                http.Headers.Add(HttpRequestHeader.ContentType.ToString(), "application/pdf");
                http.Headers.Add(HttpRequestHeader.Cookie.ToString(), cookies);
                http.Headers.Add(HttpRequestHeader.UserAgent.ToString(), e.UserAgent);

                var response = await client.SendAsync(http);

                byte[] content = await response.Content.ReadAsByteArrayAsync();

                MemoryStream strm = new MemoryStream(content);

                SaveAndView(fileName, "application/pdf", strm);
            } 
            catch (System.Exception) {
                Toast.MakeText(Application.Context, "Failed !!", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Writes the stream into a Documents_Sydaren folder under the app's external files
        /// directory, replacing any file with the same name. Unless the content type is
        /// application/html, it opens a chooser to view the file; a write failure returns silently.
        /// </summary>
        [Obsolete]
        public void SaveAndView(string fileName, string contentType, MemoryStream stream)
        {
            string root = System.IO.Path.Combine(Application.Context.GetExternalFilesDir("").AbsolutePath, "Documents_Sydaren");

            if (!System.IO.File.Exists(root)){
                System.IO.Directory.CreateDirectory(root);
            }

            Java.IO.File myFilePath = new Java.IO.File(root, fileName);

            if (myFilePath.Exists())
            {
                // Deleting first ensures the new bytes replace the old file rather than mixing
                // with it.
                myFilePath.Delete();
            }

            try
            {
                FileOutputStream outs = new FileOutputStream(myFilePath);
                try
                {
                    outs.Write(stream.ToArray());

                    outs.Flush();
                }
                finally
                {
                    outs.Close();
                }
            }
            catch (System.Exception)
            {
                return;
            }

            if (myFilePath.Exists() && contentType != "application/html")
            {
                // The viewer's MIME type comes from the saved file's extension, e.g. report.pdf
                // gives pdf and then application/pdf; contentType only decides whether a viewer is
                // launched.
                var extension = MimeTypeMap.GetFileExtensionFromUrl(Uri.FromFile(myFilePath).ToString());
                var mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);

                Intent intent = new Intent(Intent.ActionView);
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

                // The authority is the package name plus .provider and must match a FileProvider
                // the app registers; GrantReadUriPermission lets the chosen app read the file.
                var contentUri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", myFilePath);

                intent.SetDataAndType(contentUri, mimeType);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                // NewTask lets the activity start from a context that may not be an activity.
                _context.StartActivity(Intent.CreateChooser(intent, "Choisir App").AddFlags(ActivityFlags.NewTask));
            }
        }
    }

    /// <summary>
    /// Used for pop-up windows: every navigation opens in the system browser, and returning true
    /// keeps it out of the WebView.
    /// </summary>
    public class ExternWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (request.Url != null && request.Url.ToString() != "")
            {
                Browser.OpenAsync(request.Url.ToString(), BrowserLaunchMode.SystemPreferred);
            }

            return true;
        }
    }

    public class MyWebChromeClient : WebChromeClient
    {
        private Android.Content.Context _context;
        private MainActivity _mainActivity;

        /// <summary>
        /// Receives the page's value callback plus the accept type and capture strings;
        /// OnShowFileChooser passes null for both strings.
        /// </summary>
        private Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback;

        public MyWebChromeClient(Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback)
        {
            this.callback = callback;
        }


        /// <summary>
        /// Export publishes this method to Java under its own name, so WebView versions that call
        /// openFileChooser by name reach the shared callback.
        /// </summary>
        [Export]
        public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            callback(uploadMsg, acceptType, capture);
        }


        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            callback(filePathCallback, null, null);
            // Returning true tells the WebView the result will come later through the callback.
            return true;
        }

        /// <summary>
        /// Shows page alerts as Forms alerts, except the message good and messages of one character
        /// or fewer (ok is shown, x is not). Cancel ends the script-side alert at once, so the page
        /// does not wait.
        /// </summary>
        public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            if (!message.Equals("good") && message.Length > 1)
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Sydaren & Moi", message, "OK");

            result.Cancel();

            return true;
        }

        /// <summary>
        /// Answers window.open-style requests with a new JavaScript-enabled WebView whose
        /// ExternWebViewClient sends its navigation to the system browser. The view is handed back
        /// through the transport message.
        /// </summary>
        public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            WebView newWebView = new WebView(view.Context);
            newWebView.Settings.JavaScriptEnabled = true;
            newWebView.SetWebChromeClient(this);
            newWebView.SetWebViewClient(new ExternWebViewClient());

            WebView.WebViewTransport transport = (WebView.WebViewTransport)resultMsg.Obj;
            transport.WebView = newWebView;
            resultMsg.SendToTarget();

            // Shows a wait toast when the opening page's URL contains Rib.
            if (view.Url.ToString().Contains("Rib"))
            {
                Toast.MakeText(Application.Context, "Merci de patienter quelques secondes ...", ToastLength.Long).Show();
            }
            return true;
        }
    }

    public class CustomLongClickListener : Java.Lang.Object, View.IOnLongClickListener
    {
        public bool OnLongClick(View v){ return true; }
    }

    /// <summary>
    /// Queues page downloads with the system DownloadManager, which runs them in the background and
    /// shows a notification when done.
    /// </summary>
    public class CustomDownloadListener : Java.Lang.Object, IDownloadListener
    {
        private Context _context;
        DotBlogRenderer _renderer;

        public CustomDownloadListener(Context context, DotBlogRenderer renderer)
        {
            this._context = context;
            this._renderer = renderer; 
        }

        /// <summary>
        /// Sends the WebView's cookies and the page's user agent, so downloads that need the
        /// session work, and saves the file under the guessed name in the public Downloads folder.
        /// </summary>
        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            Toast.MakeText(Application.Context, "Téléchargement en cours ...", ToastLength.Long).Show();

            Android.Net.Uri source = Android.Net.Uri.Parse(url);
            string fileName = Android.Webkit.URLUtil.GuessFileName(url, contentDisposition, mimetype);

            Android.App.DownloadManager.Request request = new Android.App.DownloadManager.Request(source);

            request.SetMimeType("application/pdf");
            string cookies = CookieManager.Instance.GetCookie(url);

            request.AddRequestHeader("Cookie", cookies);
            request.AddRequestHeader("User-Agent", userAgent);

            request.AllowScanningByMediaScanner();
            request.SetNotificationVisibility(Android.App.DownloadVisibility.VisibleNotifyCompleted);
            request.SetDescription("Téléchargement en cours ...");
            request.SetTitle(fileName);

            // Uses the same guessed name as the title.
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, Android.Webkit.URLUtil.GuessFileName(url, contentDisposition, mimetype));

            var downloadManager = (DownloadManager)Application.Context.GetSystemService(Context.DownloadService);

            downloadManager.Enqueue(request);

            Toast.MakeText(Application.Context, "Téléchargement terminé.", ToastLength.Long).Show();
        }
    }

    /// <summary>
    /// Page client that relays navigation to the Forms element, backs out of failed main-frame
    /// pages, sets up cookies once, and captures and restores login fields.
    /// </summary>
    public class JavascriptWebViewClient : WebViewClient
    {
        string _javascript;
        DotBlogRenderer _renderer;
        WebView _webview;
        public int count = 0;
        public bool Cookie_First_Time = false;
        public int Auth_First_Time = 0;
        /// <summary>
        /// Set by the error callbacks and consumed by the next OnPageFinished.
        /// </summary>
        public bool isPageError = false;
        public string[] urls = new string[100];

        public JavascriptWebViewClient(string javascript, DotBlogRenderer renderer, WebView webview)
        {
            _javascript = javascript;
            _renderer = renderer ?? throw new ArgumentNullException("renderer");
            _webview = webview;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // Records the current history index on MainPage after every finished page.
            MainPage.CurrentNavigationIndex = view.CopyBackForwardList().CurrentIndex;

            // After an error, the view is hidden and steps back, so the error page is never shown.
            // The flag is reset first so the previous page's finish makes the view visible again.
            if (isPageError)
            {
                isPageError = false;
                view.Visibility = Android.Views.ViewStates.Invisible;
                view.GoBack();
                return;
            }
            else 
            {
                view.Visibility = Android.Views.ViewStates.Visible;

                UrlWebViewSource source = new UrlWebViewSource { Url = url };
                WebNavigatedEventArgs webEvent = new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success);

                 _renderer.ElementController.SendNavigated(webEvent);
                

                // On the first finished page whose URL lacks Authentification, cookies, including
                // third-party ones, are enabled once per client instance, and Flush persists the
                // store.
                if (!url.Contains("Authentification") && !Cookie_First_Time) {
                    CookieManager mCookieManager = CookieManager.Instance;
                    mCookieManager.SetAcceptThirdPartyCookies(view, true);
                    mCookieManager.AcceptCookie();
                    mCookieManager.Flush();

                    Cookie_First_Time = true;
                }

                // A page that started at the login URL and ended at a URL containing Accueil means
                // login succeeded, so the credentials captured by JSBridge are saved and the
                // navigation index recorded.
                if (view.OriginalUrl.Contains("Authentification") && view.Url.Contains("Accueil"))
                {
                    SaveLogins(JSBridge.Username, JSBridge.Password);
                    MainPage.AuthentificationReleased = true;
                    MainPage.NavigationIndex = view.CopyBackForwardList().CurrentIndex;
                }

                if (url.Contains("Authentification"))
                {
                    SetSavedLogins(view);
                }
            }
        }

        /// <summary>
        /// Raises Navigating on the element and refreshes CCanGoBack for every page start.
        /// </summary>
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            UrlWebViewSource source = new UrlWebViewSource { Url = url };

            WebNavigatingEventArgs eventArgs = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);

            _renderer.ElementController.SendNavigating(eventArgs);
            _renderer.UpdateCanGoBack();
        }

        /// <summary>
        /// Only main-frame failures mark the page; failed subresources are ignored.
        /// </summary>
        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            if (request.IsForMainFrame)
            {
                isPageError = true;
            }
        }

        /// <summary>
        /// This overload carries no frame information, so any error sets the flag.
        /// </summary>
        public override void OnReceivedError(WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
            isPageError = true;
        }

        public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            if (request.IsForMainFrame)
            {
                isPageError = true;
            }
        }

        /// <summary>
        /// For each resource whose URL contains Authentification, the current values of the Lag and
        /// motpass fields are read into JSBridge, so the values from the latest call are what
        /// SaveLogins stores.
        /// </summary>
        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);
            if (url.Contains("Authentification"))
            {
                view.EvaluateJavascript("javascript:jsBridge.getUsernamePassword(document.getElementById('Lag').value , document.getElementById('motpass').value);", null);
            }
        }

        /// <summary>
        /// Reads the username from preferences and the password through GetSavedPasswordAsync. It
        /// returns without filling if reading fails, and fills the form only when both values are
        /// non-empty.
        /// </summary>
        private async void SetSavedLogins(WebView view)
        {
            var prefs = Application.Context.GetSharedPreferences("UserInfo", FileCreationMode.Private);
            string username = prefs.GetString("Username", string.Empty);
            string password;
            try
            {
                password = await GetSavedPasswordAsync(prefs);
            }
            catch (System.Exception)
            {
                return;
            }

            if (username != string.Empty && password != string.Empty)
            {
                view.EvaluateJavascript($"javascript:(function(){{document.getElementById('Lag').value = '{EscapeJs(username)}'; document.getElementById('motpass').value = '{EscapeJs(password)}';}})()", null);
            }
        }

        /// <summary>
        /// Backslashes are escaped first so later escapes are not doubled, e.g. O'Neil becomes
        /// O\'Neil. A less-than sign becomes \x3C, so the value cannot end a script block.
        /// </summary>
        private static string EscapeJs(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C");
        }

        /// <summary>
        /// A password still held in preferences is moved into SecureStorage, removed from
        /// preferences and returned; otherwise SecureStorage is read, giving an empty string when
        /// absent.
        /// </summary>
        private static async Task<string> GetSavedPasswordAsync(ISharedPreferences prefs)
        {
            string stored = prefs.GetString("Password", null);
            if (stored != null)
            {
                await SecureStorage.SetAsync("Password", stored);
                prefs.Edit().Remove("Password").Apply();
                return stored;
            }

            return await SecureStorage.GetAsync("Password") ?? string.Empty;
        }

        /// <summary>
        /// The username goes to preferences, any plain preferences password is removed, and the
        /// password goes to SecureStorage. A null password deletes the stored one, and storage
        /// failures are ignored.
        /// </summary>
        private async void SaveLogins(string username, string password)
        {
            var prefEditor = Application.Context.GetSharedPreferences("UserInfo", FileCreationMode.Private).Edit();
            prefEditor.PutString("Username", username);
            prefEditor.Remove("Password");

            prefEditor.Apply();

            try
            {
                if (password != null)
                {
                    await SecureStorage.SetAsync("Password", password);
                }
                else
                {
                    SecureStorage.Remove("Password");
                }
            }
            catch (System.Exception)
            {
            }
        }
    }

    /// <summary>
    /// Adapts an Action&lt;string&gt; to Java's IValueCallback by converting the value to a string;
    /// a null action is ignored.
    /// </summary>
    class JavascriptCallback : Java.Lang.Object, IValueCallback
    {
        Action<string> _callback;

        public JavascriptCallback(Action<string> callback)
        {
            _callback = callback;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            _callback?.Invoke(Convert.ToString(value));
        }
    }

    /// <summary>
    /// Object exposed to page script as jsBridge.
    /// </summary>
    public class JSBridge : Java.Lang.Object, IValueCallback
    {
        /// <summary>
        /// Shared with JavascriptWebViewClient; holds the last values read from the login form and
        /// stays null until the first capture.
        /// </summary>
        public static string Username;
        public static string Password;

        /// <summary>
        /// A weak reference keeps the bridge from holding the renderer alive; InvokeAction does
        /// nothing once the renderer is gone.
        /// </summary>
        readonly WeakReference<DotBlogRenderer> hybridWebViewRenderer;

        public JSBridge(DotBlogRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<DotBlogRenderer>(hybridRenderer);
        }

        /// <summary>
        /// JavascriptInterface makes the method callable from page script, and Export gives it the
        /// Java name used in the scripts.
        /// </summary>
        [JavascriptInterface]
        [Export("getUsernamePassword")]
        public void GetUsernamePassword(string username, string password)
        {
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Forwards page data to the element's InvokeAction while the renderer is still alive.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out DotBlogRenderer hybridRenderer))
            {
                ((CustomWebView)hybridRenderer.Element).InvokeAction(data);
            }
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
        }
    }
}
