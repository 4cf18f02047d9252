/*
 * Contract for opening an absolute URI outside the app.
 */
using System;

namespace Monitor.MobileG5.Shared.Services
{
    public interface IOpenUriService
    {
        void OpenUri(Uri uri);
    }
}
