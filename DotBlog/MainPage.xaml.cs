/*
 * Shows a remote web page, replacing it with a no-connection message while the device lacks
 * internet access. Connectivity changes are followed only while the page is on screen, and each
 * one passes through the IsInternetOk setter. The static failed flag marks a page built offline,
 * so that regained access swaps in a fresh MainPage. A progress bar runs during navigation, and
 * the back button walks the web history before a double-press exit.
 */
using System;
using System.Diagnostics;
using DotBlog.Renderer;
using Xamarin.Essentials;
using Xamarin.Forms;

#pragma warning disable CA1416


namespace DotBlog
{
    public partial class MainPage : ContentPage
    {
        public static bool AuthentificationReleased = false;
        public static bool failed = false;
        public static int NavigationIndex = 0;
        public static int CurrentNavigationIndex = 0;
        
        private bool isInternetOk;
        private bool _isBackPressed = false;

        public MainPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            checkInternet();
            // Set here directly because the setter returns early when the first check gives false,
            // which is the field's default, and would then leave the message's visibility
            // unchanged.
            NoConnectionMessage.IsVisible = !isInternetOk;

            if (IsInternetOk && !DesignMode.IsDesignModeEnabled)
            {
                loadBlog();
            }
            else
            {
               // Marks the page as built without loading, so that regained access rebuilds it
               // rather than only setting the source.
               failed = true;
            }
            
        }

        private void loadBlog()
        {
            DbWeb.Uri = "https://espaceclient.example/Accueil";
        }
         

         
        private void checkInternet()
        {
            IsInternetOk = Connectivity.NetworkAccess == NetworkAccess.Internet;
            DbWeb.IsVisible = IsInternetOk;
             
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            checkInternet();
        }
        public bool IsInternetOk
        {
            get => isInternetOk;
            set
            {
                // Unchanged values stop here, so repeated events reporting the same access neither
                // reload nor rebuild the page.
                if (value == isInternetOk) return;

                isInternetOk = value;
                
                OnPropertyChanged("IsInternetOk");

                NoConnectionMessage.IsVisible = !value;

                if (value)
                {
                    if (!failed)
                    {
                        // Uri is read only when the renderer attaches and holds this address already;
                        // each new Source is a change that the renderer loads.
                        DbWeb.Source = "https://espaceclient.example/Accueil";
                    }
                    else
                    {
                        // Cleared before the new page is built; otherwise its constructor, finding
                        // internet, would reach this branch again and build yet another page.
                        failed = false;

                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(
                            new MainPage());
                    }
                  

                }
                else
                {
                    DbWeb.IsVisible = false;
                }

            }
        }
        protected override async void OnAppearing()
        {
            if (!DesignMode.IsDesignModeEnabled)
            {
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
 

            base.OnAppearing();

            Progress.IsVisible = true;
            
            await Progress.ProgressTo(0.9, 900, Easing.SpringIn);
            Progress.IsVisible = false;
        }

        protected override void OnDisappearing()
        {
            if (!DesignMode.IsDesignModeEnabled)
            {
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            }
           

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Goes back in the web view while the current index exceeds the threshold:
            // NavigationIndex once AuthentificationReleased is true, zero otherwise. For example,
            // with released false and a current index of 2, it goes back and consumes the press.
            if ((AuthentificationReleased == true && CurrentNavigationIndex > NavigationIndex)
                || (AuthentificationReleased == false && CurrentNavigationIndex > 0))
            {
                DbWeb.GoBack();
                return true;
            }
            // A second press within three seconds closes the main window and returns false, so the
            // default back handling also runs.
            if (_isBackPressed)
            {
                var currentProcess = Process.GetCurrentProcess();
                currentProcess.CloseMainWindow();
                return false;
            }
            _isBackPressed = true;

            Xamarin.CommunityToolkit.Extensions.VisualElementExtension.DisplayToastAsync(this, "Cliquez à nouveau sur RETOUR pour quitter.",3000);
            // Returning false makes the timer fire once, clearing the flag after three seconds.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                _isBackPressed = false;
                return false;
            });
            return true;
        }
        private void DbWeb_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            Progress.IsVisible = false;
        }

        private void DbWeb_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            Progress.IsVisible = true;
            Progress.Progress = 0;
            // Not awaited, so DbWeb_OnNavigated can hide the bar before the animation reaches 0.9.
            Progress.ProgressTo(0.9, 900, Easing.Linear);
              
             
        }

        private void DbWeb_OnReloadRequested(object sender, EventArgs e)
        {
            loadBlog();
        }
         
        

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // Cleared for the same reason as in IsInternetOk: the new page's constructor must not
            // rebuild the page yet again.
            failed = false;

            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(
                         new MainPage());
        }
          
        private void RefreshView_Refreshing(object sender, EventArgs e)
        {
           // Ends the pull-to-refresh spinner at once, before the reload starts.
           myRefreshView.IsRefreshing = false;
           DbWeb.Reload();
        }
    }
}
