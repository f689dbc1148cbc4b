/*
 * Wraps the static Xamarin.Essentials Connectivity API behind the injectable IConnectivity
 * interface. Reads pass straight through, and change notifications are relayed from the static
 * event to this instance's event.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class ConnectivityService : IConnectivity
    {
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Network is the access of the 'internet' (WiFI | Cellular)
        /// </summary>
        public NetworkAccess NetworkAccess => Connectivity.NetworkAccess;

        public System.Collections.Generic.IEnumerable<ConnectionProfile> ConnectionProfiles => Connectivity.ConnectionProfiles;

        public ConnectivityService()
        {
            // The subscription is made once per instance and kept, so every instance relays all
            // later changes.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Forwards the original sender and arguments unchanged; with no subscribers the null
            // check makes this a no-op.
            ConnectivityChanged?.Invoke(sender, e);
        }
    }
}
