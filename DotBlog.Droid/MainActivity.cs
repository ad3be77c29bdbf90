using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;

namespace DotBlog.Droid
{
    [Activity(Label = "DotBlog", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const int FILECHOOSER_RESULTCODE = 1;

        public static IValueCallback UploadMessage;
        public static Android.Net.Uri mCapturedImageURI;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        /// <summary>
        /// Hands the file chooser's result to the page: the picked file, or the photo taken when the result
        /// carries no data; nothing when it was cancelled.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode != FILECHOOSER_RESULTCODE || UploadMessage == null)
            {
                return;
            }

            UploadMessage.OnReceiveValue(resultCode != Result.Ok ? null : data?.Data ?? mCapturedImageURI);
            UploadMessage = null;
        }
    }
}
