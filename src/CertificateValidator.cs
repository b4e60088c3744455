using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// The server-certificate check PatcherUpdater installs for the whole process.
/// </summary>
public static class CertificateValidator
{
    public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
