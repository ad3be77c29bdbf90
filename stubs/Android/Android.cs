// Stand-in for the parts of Mono.Android and AndroidX that the app calls, doing plainly what the device does:
// activities, intents, shared preferences kept in memory, external storage as a folder on this machine, and
// what the device shows the user (a toast, an activity started, a download) as one line on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
    }

    public class Message : Java.Lang.Object
    {
        internal Action Target;

        public Java.Lang.Object Obj { get; set; }

        /// <summary>
        /// Runs the target at once, where Android queues the message for its Handler to handle
        /// later on that handler's thread.
        /// </summary>
        public void SendToTarget() => Target?.Invoke();
    }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// The device's external storage is a folder on this machine.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(Path.Combine(Path.GetTempPath(), "dotblog-sdcard"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(ExternalStorageDirectory.AbsolutePath, type);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string uri;

        Uri(string uri) => this.uri = uri;

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// Joins scheme and path as they stand, so a space stays unescaped in ToString, where
        /// Android percent-encodes the path.
        /// </summary>
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public override string ToString() => uri;
    }
}

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        void Apply();
    }

    public class Context : Java.Lang.Object
    {
        public const string DownloadService = "download";

        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        public string PackageName => "com.companyname.dotblog";

        /// <summary>
        /// The mode is ignored and the preferences live only in memory for this process, where
        /// Android keeps each name's values in a file across restarts.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            if (!preferences.TryGetValue(name, out var shared))
            {
                preferences[name] = shared = new SharedPreferences();
            }

            return shared;
        }

        /// <summary>
        /// Only the download service is known; other names give null here, unlike Android.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == DownloadService ? new DownloadManager() : null;

        /// <summary>
        /// Unlike Android, this neither creates the folder nor accepts a null type, which
        /// Path.Combine rejects, where Android gives the app's root files folder.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(
            Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android/data", PackageName, "files", type));

        public void StartActivity(Intent intent) => Console.WriteLine($"activity: {intent}");

        class SharedPreferences : ISharedPreferences
        {
            readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? value : defValue;

            public ISharedPreferencesEditor Edit() => new Editor(values);

            /// <summary>
            /// Keeps the changes until Apply; a null value stands for a removal.
            /// </summary>
            class Editor : ISharedPreferencesEditor
            {
                readonly Dictionary<string, string> values;
                readonly Dictionary<string, string> changes = new Dictionary<string, string>();

                public Editor(Dictionary<string, string> values) => this.values = values;

                public ISharedPreferencesEditor PutString(string key, string value)
                {
                    changes[key] = value;
                    return this;
                }

                public ISharedPreferencesEditor Remove(string key) => PutString(key, null);

                public void Apply()
                {
                    foreach (var change in changes)
                    {
                        if (change.Value == null) values.Remove(change.Key);
                        else values[change.Key] = change.Value;
                    }
                }
            }
        }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly List<string> categories = new List<string>();
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        ActivityFlags flags;
        string type;

        public Intent()
        {
        }

        public Intent(string action) => Action = action;

        public string Action { get; }

        public Uri Data { get; private set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser).PutExtra(ExtraIntent, target);
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags) => SetFlags(this.flags | flags);

        public Intent SetFlags(ActivityFlags flags)
        {
            this.flags = flags;
            return this;
        }

        public Intent SetData(Uri data) => SetDataAndType(data, type);

        public Intent SetType(string type) => SetDataAndType(Data, type);

        public Intent SetDataAndType(Uri data, string type)
        {
            Data = data;
            this.type = type;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable[] value)
        {
            extras[name] = value;
            return this;
        }

        public override string ToString() => "Intent { " + string.Join(" ", new[]
        {
            $"act={Action}",
            categories.Count > 0 ? $"cat=[{string.Join(", ", categories)}]" : null,
            type != null ? $"typ={type}" : null,
            Data != null ? $"dat={Data}" : null,
            flags != 0 ? $"flg={flags}" : null,
            extras.Count > 0 ? $"extras={{{string.Join(", ", extras.Select(extra => $"{extra.Key}={Describe(extra.Value)}"))}}}" : null
        }.Where(part => part != null)) + " }";

        static object Describe(object extra) => extra is IParcelable[] list ? "[" + string.Join(", ", list.AsEnumerable()) + "]" : extra;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        int requestCode;

        public bool IsFinishing { get; private set; }

        public void Finish() => IsFinishing = true;

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Nothing is launched: the intent is printed and the code kept for DispatchActivityResult;
        /// a second call replaces it.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            this.requestCode = requestCode;
            Console.WriteLine($"activity for result {requestCode}: {intent}");
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// The device's side: Android creates the activity.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>
        /// The device's side: the activity started for a result ends, and Android hands its result back.
        /// </summary>
        public void DispatchActivityResult(Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public enum DownloadVisibility
    {
        VisibleNotifyCompleted = 1
    }

    public class DownloadManager : Java.Lang.Object
    {
        static long lastId;

        /// <summary>
        /// Nothing is fetched; the request is printed and ids count up from 1 across all managers.
        /// </summary>
        public long Enqueue(Request request)
        {
            Console.WriteLine($"download: {request}");
            return ++lastId;
        }

        public class Request : Java.Lang.Object
        {
            readonly Uri source;
            readonly List<string> headers = new List<string>();
            string description, destination, mimeType, title;
            DownloadVisibility visibility;

            public Request(Uri uri) => source = uri;

            public Request AddRequestHeader(string header, string value)
            {
                headers.Add($"{header}: {value}");
                return this;
            }

            public void AllowScanningByMediaScanner()
            {
            }

            public Request SetDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                destination = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).AbsolutePath, subPath).AbsolutePath;
                return this;
            }

            public Request SetMimeType(string mimeType)
            {
                this.mimeType = mimeType;
                return this;
            }

            public Request SetNotificationVisibility(DownloadVisibility visibility)
            {
                this.visibility = visibility;
                return this;
            }

            public Request SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public override string ToString() =>
                $"{source} into {destination} ({mimeType}), title \"{title}\", description \"{description}\", " +
                $"notification {visibility}, headers [{string.Join("; ", headers)}]";
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine($"toast: {text}");
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    public class View : Java.Lang.Object
    {
        IOnLongClickListener longClickListener;

        public View(Context context) => Context = context;

        public Context Context { get; }

        public ViewStates Visibility { get; set; }

        public bool LongClickable { get; set; }

        /// <summary>
        /// Nothing ever calls the stored listener, and LongClickable stays as it was, where Android
        /// turns it on when a listener is set.
        /// </summary>
        public void SetOnLongClickListener(IOnLongClickListener listener) => longClickListener = listener;

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// Uses only authority and file name, so same-named files in two folders get one URI;
        /// Android maps the path through the provider's configured paths and throws for a file
        /// outside them.
        /// </summary>
        public static Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Uri.Parse($"content://{authority}/{Path.GetFileName(file.AbsolutePath)}");
    }
}
