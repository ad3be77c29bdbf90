// Plays Android's part for DotBlog on the stand-ins in stubs/: launches MainActivity as Android does, then reads
// device events from standard input, one a line, and after each prints what the screen shows (and, while a page
// loads, whenever that changes).
//   dotnet run --project example -- [--offline] [--old-login USER PASSWORD]
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using DotBlog;
using DotBlog.Droid;
using DotBlog.Renderer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FormsApplication = Xamarin.Forms.Application;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using Uri = Android.Net.Uri;

if (args.Contains("--offline"))
{
    Connectivity.NetworkAccess = NetworkAccess.None;
}

// An older version of the app kept the password in plain text in its preferences.
int oldLogin = Array.IndexOf(args, "--old-login");
if (oldLogin >= 0)
{
    Android.App.Application.Context.GetSharedPreferences("UserInfo", FileCreationMode.Private).Edit()
        .PutString("Username", args[oldLogin + 1]).PutString("Password", args[oldLogin + 2]).Apply();
}

var activity = new MainActivity();
activity.PerformCreate(null);
Forms.RunFrames();
CustomWebView watched = null;
string shown = null;
Show(false);

for (string line; !activity.IsFinishing && (line = Console.ReadLine()) != null;)
{
    Handle(line.Split(' ', 3));
    Forms.RunFrames();
    Show(false);
}

if (activity.IsFinishing)
{
    Console.WriteLine("app closed");
}

MainPage Page() => FormsApplication.Current.MainPage as MainPage ?? (MainPage)((NavigationPage)FormsApplication.Current.MainPage).CurrentPage;

Android.Webkit.WebView NativeWebView() => ((WebViewRenderer)Platform.GetRenderer(Page().FindByName<CustomWebView>("DbWeb"))).Control;

void Handle(string[] e)
{
    switch (e[0])
    {
        case "offline": Connectivity.NetworkAccess = NetworkAccess.None; break;
        case "online": Connectivity.NetworkAccess = NetworkAccess.Internet; break;
        case "retry": Page().FindByName<Button>("ButtonRefresh").SendClicked(); break;
        case "refresh": Page().FindByName<RefreshView>("myRefreshView").IsRefreshing = true; break;
        case "back": activity.OnBackPressed(); break;
        case "open": NativeWebView().Follow(e[1], e.ElementAtOrDefault(2)); break;
        case "fail": NativeWebView().Follow(e[1], failing: e.ElementAtOrDefault(2) ?? e[1]); break;
        case "type": NativeWebView().CallJavascriptInterface("jsBridge", "getUsernamePassword", e[1], e[2]); break;
        case "alert": NativeWebView().Alert(string.Join(" ", e.Skip(1))); break;
        case "popup": NativeWebView().OpenWindow(e[1]); break;
        case "download": NativeWebView().Download(e[1]); break;
        case "upload": NativeWebView().ShowFileChooser(); break;
        case "pick": activity.DispatchActivityResult(Result.Ok, new Intent().SetData(Uri.FromFile(new Java.IO.File(e[1])))); break;
        case "photo": activity.DispatchActivityResult(Result.Ok, null); break;
        case "cancel": activity.DispatchActivityResult(Result.Canceled, null); break;
        default: Console.WriteLine($"unknown event: {string.Join(" ", e)}"); break;
    }
}

// Prints the screen; onChange prints it only when it differs from the last one printed.
void Show(bool onChange)
{
    var page = Page();
    var dbWeb = page.FindByName<CustomWebView>("DbWeb");
    var web = NativeWebView();
    var progress = page.FindByName<ProgressBar>("Progress");
    var screen = $"screen ({FormsApplication.Current.MainPage.GetType().Name}): " +
        $"web {web.Url ?? "-"} {(dbWeb.IsVisible && web.Visibility == ViewStates.Visible ? "visible" : "hidden")}, " +
        $"banner {(page.FindByName<ContentView>("NoConnectionMessage").IsVisible ? "shown" : "hidden")}, " +
        $"progress {(progress.IsVisible ? "shown" : "hidden")} {progress.Progress:0.##}" +
        (page.FindByName<RefreshView>("myRefreshView").IsRefreshing ? ", refreshing" : "");
    if (!onChange || screen != shown)
    {
        Console.WriteLine(shown = screen);
    }

    if (dbWeb != watched)
    {
        watched = dbWeb;
        dbWeb.Navigating += (sender, args) => Show(true);
        dbWeb.Navigated += (sender, args) => Show(true);
    }
}
