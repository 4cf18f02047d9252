/*
 * Implements IMessageService by passing each call straight to Xamarin.Forms MessagingCenter.
 */
using System;
using Xamarin.Forms;

namespace Monitor.MobileG5.Shared.Services
{
    public class MessageService : IMessageService
    {
        public void Send<TArgs>(TArgs args, string message) where TArgs : class
        {
            // MessagingCenter treats args as the sender, so a subscriber receives it only when it
            // subscribed with the same TArgs type and message name.
            MessagingCenter.Send(args, message);
        }

        public void Subscribe<TArgs>(object subscriber, string message, Action<TArgs> callback) where TArgs : class
        {
            MessagingCenter.Subscribe(subscriber, message, callback);
        }

        /// <summary>
        /// Removes the subscriber's registration for this message and sender type.
        /// </summary>
        public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            MessagingCenter.Unsubscribe<TSender>(subscriber, message);
        }
    }
}
