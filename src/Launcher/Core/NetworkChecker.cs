using System;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace Launcher.Core
{
    /// <summary>
    /// Whether a network is up, and whether the launcher's server answers.
    /// </summary>
    public class NetworkChecker
    {
        public bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Any HTTP answer counts; a refused or timed-out connection does not.
        /// </summary>
        public bool IsRemoteServiceAvailable(string url)
        {
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                try
                {
                    client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult().Dispose();
                    return true;
                }
                catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
                {
                    return false;
                }
            }
        }
    }
}
