using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DotBlog.Renderer
{
    public class CustomWebView : WebView
    {
        //BindableProperty para usarlo como binding en un xaml page (EvaluateJavascript="{Binding JsFunction}")
        public static BindableProperty EvaluateJavaScriptProperty = BindableProperty.Create("EvaluateJavaScript", //nombre Prop
            typeof(Func<string, Task<string>>), //tipo de la propiedad
            typeof(CustomWebView), //tipo del property owner (la clase que contiene la propiedad, en este caso la misma)
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWayToSource); //bindingMode

        public static readonly BindableProperty UriProperty = //BindableProperty to use as binding in an xaml
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), null, BindingMode.OneWay,
                propertyChanged: UriPropertyChanged);

        private Action<string> action;

        private bool canGoBack;

        public bool CCanGoBack
        {
            set { canGoBack = value; }
        }

        public event EventHandler<EventArgs> GoBackOnNativeEventListener;

        
       
        /// <summary>
        /// Always reports true; the actual back navigation is done by whatever handles
        /// GoBackOnNativeEventListener.
        /// </summary>
        public bool GoBack()
        {
            GoBackOnNative();
            return true;
        }

        void GoBackOnNative()
        {
            // Raises the event without a null check, so a handler has to be attached before GoBack
            // is called.
            GoBackOnNativeEventListener(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires when Uri is set to a new value; newValue is expected to be a string here.
        /// </summary>
        static void UriPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CustomWebView) bindable;
            if (view != null)
            {
                view.Uri = newValue.ToString();
            }
            
        }
        
        public string Uri
        {
            get => (string) GetValue(UriProperty); //get the href value in the browser
            set => SetValue(UriProperty, value);
        }

        //Mandatory to avoid memory leaks
        public void Cleanup()
        {
            action = null; //remove ref to action callback. Avoid memory leaks!!
        }

        /// <summary>
        /// Quietly does nothing when no callback is registered or when data is null.
        /// </summary>
        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }

            action.Invoke(data);
        }
    }
}
