/*
 * Opens a URI through Xamarin.Forms Device.OpenUri, behind the shared IOpenUriService interface.
 */
using Monitor.MobileG5.Shared.Services;
using System;
using Xamarin.Forms;

namespace Monitor.MobileG5.Droid
{
    public class DroidOpenUriService : IOpenUriService
    {
        public void OpenUri(Uri uri)
        {
            Device.OpenUri(uri);
        }
    }
}
