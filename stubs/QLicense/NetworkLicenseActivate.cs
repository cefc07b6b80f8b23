// Replacement for the licence library's QLicense.Activation namespace (no registry serves it): asks
// the licence server at the activation URL for a licence.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace QLicense.Activation
{
    public class NetworkLicenseActivate : IDisposable
    {
        readonly WebClient _client = new();
        readonly string _appVersion;
        readonly string _activationUrl;

        public NetworkLicenseActivate(string appName, string appVersion, string activationUrl)
        {
            AppName = appName;
            _appVersion = appVersion;
            _activationUrl = activationUrl;
        }

        public string AppName { get; set; }

        /// <summary>
        /// The licence that the server returned, or null
        /// </summary>
        public string? LicenseBASE64String { get; private set; }

        /// <summary>
        /// Posts the application, its version, the client ID and the email to the licence server.
        /// Returns true, keeping the answer as the licence, when the server grants it.
        /// </summary>
        public bool ActivateLicense(Guid clientId, string email)
        {
            NameValueCollection request = new()
            {
                { "AppName", AppName },
                { "AppVersion", _appVersion },
                { "ClientID", clientId.ToString() },
                { "Email", email }
            };
            try
            {
                LicenseBASE64String = Encoding.UTF8.GetString(_client.UploadValues(_activationUrl, request));
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        public void Dispose() => _client.Dispose();
    }
}
