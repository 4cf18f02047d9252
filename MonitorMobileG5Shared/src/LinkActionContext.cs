using System;
using System.Linq;
using Monitor.MobileG5.Shared.Extensions;
using Monitor.MobileG5.Shared.Translations;

namespace Monitor.MobileG5.Shared
{
    /// <summary>
    /// What a tapped link asks for: a call, an e-mail, a place on Google Maps, or Unknown, which the
    /// web view loads itself.
    /// </summary>
    public class LinkActionContext
    {
        public LinkAction LinkAction { get; } = LinkAction.Unknown;

        /// <summary>
        /// What the link points at, as the dialog shows it: the number, the address or the place.
        /// </summary>
        public string Message { get; }
        public string OkButtonText { get; }
        public string CancelButtonText => Phrases.CancelButton;

        public LinkActionContext(string url)
        {
            if (url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
            {
                LinkAction = LinkAction.Tel;
                Message = Uri.UnescapeDataString(url.Substring(4));
                OkButtonText = Phrases.CallButton;
            }
            else if (url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
            {
                LinkAction = LinkAction.Email;
                Message = Uri.UnescapeDataString(url.Substring(7).Split('?')[0]);
                OkButtonText = Phrases.EmailButton;
            }
            else if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Host.ContainsIgnoreCase("google.")
                && (uri.Host.StartsWith("maps.") || uri.AbsolutePath.StartsWith("/maps")))
            {
                LinkAction = LinkAction.GoogleMaps;
                // The place is the q parameter where the link has one, else the link itself.
                var place = uri.Query.TrimStart('?').Split('&').FirstOrDefault(p => p.StartsWith("q="));
                Message = place == null ? url : Uri.UnescapeDataString(place.Substring(2).Replace('+', ' '));
                OkButtonText = Phrases.MapsButton;
            }
        }
    }
}
