/*
 * Contract for running an action on the main thread.
 */
using System;

namespace Monitor.MobileG5.Shared.Services
{
    public interface IDeviceService
    {
        void BeginInvokeOnMainThread(Action action);
    }
}
