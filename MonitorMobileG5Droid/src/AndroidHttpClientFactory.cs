/*
 * Hands out an HttpClient backed by Android's native handler, created on first request with its
 * base address taken from the settings handler's monitor URL.
 */
using Monitor.MobileG5.Shared;
using System;
using Xamarin.Android.Net;

namespace Monitor.MobileG5.Droid
{
    public class AndroidHttpClientFactory : IHttpClientFactory
    {
        private readonly ISettingsHandler settingsHandler;
        private System.Net.Http.HttpClient client;
        
        public AndroidHttpClientFactory(ISettingsHandler settingsHandler)
        {
            this.settingsHandler = settingsHandler;
        }

        public System.Net.Http.HttpClient GetOrCreate()
        {
            // The base address is fixed on the first call, so a URL changed later is not picked
            // up, and a null URL makes the Uri constructor throw.
            if (this.client == null)
            {
                this.client = new System.Net.Http.HttpClient(new AndroidClientHandler());
                this.client.BaseAddress = new Uri(settingsHandler.MonitorURL);
            }

            return this.client;
        }
    }
}
