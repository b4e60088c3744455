/*
 * Opens an HTTP download through a static factory that retries the request and resumes from the
 * destination's current length when the server honors a range request. Create builds an instance
 * with the private constructor and records the response, its content length and the starting
 * offset. Offset tells where the body belongs in the destination, ResponseStream yields the body,
 * and Close releases the response.
 */
using System;
using System.IO;
using System.Net;
using Launcher.Core;

public partial class PatcherUpdater
{
    private HttpWebResponse _response;
    private Stream _responseStream;
    private long _contentLength;
    /// <summary>
    /// Byte position in the destination where the response body starts; it stays zero unless the
    /// server answers a range request with a partial response.
    /// </summary>
    private long _offset;
    private readonly UpdatingContext context;
    private readonly Updater updater;

    private PatcherUpdater()
    {
    }

    /// <summary>
    /// A patcher that applies the context's patch definitions, entry by entry through an Updater
    /// on the same context.
    /// </summary>
    public PatcherUpdater(UpdatingContext context)
    {
        this.context = context;
        updater = new Updater(context);
    }

    public static PatcherUpdater Create(string url, Stream destination,
        NetworkCredential credentials, IWebProxy proxy)
    {
        var download = new PatcherUpdater();
        var attempts = 0;
        // Allows up to three attempts. Only a WebException triggers a retry, and the third one is
        // rethrown; any other exception is wrapped at once in an ArgumentException naming the URL.
        // Setting attempts to 3 on success ends the loop.
        while (attempts < 3)
            try
            {
                var request = download.CreateRequest(url, credentials, proxy);
                if (destination.Length > 0)
                {
                    // Example: a destination already holding 4000 bytes requests the body from
                    // byte 4000 onward.
                    download._offset = destination.Length;
                    request.AddRange(download._offset);
                }

                download._response = (HttpWebResponse) request.GetResponse();
                download._contentLength = download._response.ContentLength;
                // Any status other than 206, such as a 200 when the range was ignored, means the
                // body starts at byte zero, so the destination is rewound and the offset reset.
                if (download.Response.StatusCode != HttpStatusCode.PartialContent)
                {
                    destination.Seek(0, SeekOrigin.Begin);
                    download._offset = 0;
                }

                attempts = 3;
            }
            catch (WebException)
            {
                attempts++;
                if (attempts >= 3)
                    throw;
                continue;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format("Error downloading \"{0}\": {1}", url, ex.Message), ex);
            }

        CheckResponse(download._response, url);
        return download;
    }

    public HttpWebResponse Response
    {
        get { return _response; }
        set { _response = value; }
    }

    public long ContentLength
    {
        get { return _contentLength; }
    }

    public long Offset
    {
        get { return _offset; }
    }

    public Stream ResponseStream
    {
        get
        {
            // When the response reports nothing left to read, no body is read and an empty
            // stream is returned.
            if (_contentLength == 0)
                return Stream.Null;
            // The stream is fetched once and cached, so repeated reads continue the same body.
            if (_responseStream == null)
                _responseStream = _response.GetResponseStream();
            return _responseStream;
        }
    }

    public void Close()
    {
        _response.Close();
    }

    private static void CheckResponse(HttpWebResponse response, string url)
    {
        var statusCode = response.StatusCode;
    }

    private HttpWebRequest CreateRequest(string url, NetworkCredential credentials, IWebProxy proxy)
    {
        if (url == null)
            throw new ArgumentException("The URL parameter for this WebRequest is empty!", "url");

        // ServicePointManager is static, so this assignment, made on every request creation, sets
        // certificate validation for every connection in the application domain.
        ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;

        var request = WebRequest.Create(url) as HttpWebRequest;
        if (request == null)
            throw new ArgumentException("The URL parameter is not an HTTP endpoint!", "url");

        request.Credentials = credentials;
        request.Proxy = proxy;
        request.KeepAlive = true;

        return request;
    }
}
