/*
 * Messaging contract that lets code publish and subscribe by message name without depending on
 * MessagingCenter directly.
 */
using System;

namespace Monitor.MobileG5.Shared.Services
{
    public interface IMessageService
    {
        void Send<TArgs>(TArgs args, string message) where TArgs : class;
        void Subscribe<TArgs>(object subscriber, string message, Action<TArgs> callback) where TArgs : class;
        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }
}
