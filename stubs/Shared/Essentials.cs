// Stand-in for the device services of Xamarin.Essentials that the app calls (Connectivity, SecureStorage,
// Browser); the package's netstandard build only throws for them. Values live in memory for the life of the
// process, and what the device shows the user is written as one line to standard output.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess access = NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Starts from this machine's state; the device sets it when its network changes.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => access;
            set
            {
                if (value == access) return;
                access = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }
    }

    public static class SecureStorage
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) =>
            Task.FromResult(values.TryGetValue(key, out var value) ? value : null);

        public static Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => values.Remove(key);
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"browser: {uri}");
            return Task.CompletedTask;
        }
    }
}
