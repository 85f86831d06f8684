namespace Jalvetia.Econ.Core.Utilities
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    internal static class CertificateTools
    {
        #region VARIABLES / CONSTANTS
        /// <summary>
        /// The public key string to check in the certificate
        /// </summary>
        private static string PublicKey;
        #endregion

        #region METHODS
        /// <summary>
        /// Verify that the public key stored in reference cert is same as the public key from url cert
        /// </summary>
        /// <param name="urlToCheck"></param>
        /// <param name="refCert"></param>
        /// <returns></returns>
        internal static bool VerifyPublicKey(string urlToCheck, byte[] refCert)
        {
            // The pinned key is kept in a static field that the process-wide callback reads, so
            // calls running at the same time overwrite each other's key.
            PublicKey = new X509Certificate(refCert).GetPublicKeyString();

            try
            {
                // reset the callback always
                ServicePointManager.ServerCertificateValidationCallback = PinPublicKey;

                WebRequest req = WebRequest.Create(urlToCheck);
                req.Timeout = 10000;

                // Only completing the request matters: the response body is opened and never read,
                // and any failure, including a rejected certificate, returns false.
                using (Stream stream = req.GetResponse().GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) { }

                return true;
            }
            catch(Exception)
            {
                return false;
            }
            finally
            {
                // Removing with -= leaves no callback here, so a handler set before this call is
                // not restored.
                ServicePointManager.ServerCertificateValidationCallback -= PinPublicKey;
            }
        }
        /// <summary>
        /// Checks the message broker against the web update server: the update server's
        /// certificate must pass the system's TLS validation, and the broker host must present a
        /// certificate with the same public key. Any failure returns false.
        /// </summary>
        internal static bool CheckMessageBrokerCertificate(Uri referenceUri, Uri brokerUri)
        {
            try
            {
                using (var client = new TcpClient(referenceUri.Host, referenceUri.Port))
                using (var ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsClient(referenceUri.Host);
                    return VerifyPublicKey(brokerUri.ToString(), ssl.RemoteCertificate.Export(X509ContentType.Cert));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Validate certificate
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="checkOnline"></param>
        /// <param name="publicKey"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        internal static bool ValidateCertificate(string filePath, bool checkOnline, string publicKey, out string error)
        {
            if (!File.Exists(filePath))
            {
                error = "ValidateCertificate: File not found: " + filePath;
                return false;
            }

            X509Certificate cert = null;
            try
            {
                cert = X509Certificate.CreateFromSignedFile(filePath);
            }
            catch (Exception ex)
            {
                error = "ValidateCertificate: No digital signature found: " + ex.Message;
                return false;
            }

            // Create and configure a new chain.
            X509Chain chain = new X509Chain();
            // Revocation is checked for every certificate except the root, with up to one minute
            // for online fetches.
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
            if (checkOnline)
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
            }
            else
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
                // Offline mode accepts unknown roots and revocation data that cannot be found, so
                // only the chain shape and the subject name are really checked.
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority |
                                                      X509VerificationFlags.IgnoreEndRevocationUnknown |
                                                      X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                                                      X509VerificationFlags.IgnoreRootRevocationUnknown;
            }

            bool result = ValidateCertificate(cert, chain, false, out error);

            // The key check runs only after the chain and subject checks pass and only when a key
            // is given; & evaluates both sides, which is harmless here.
            if (!string.IsNullOrEmpty(publicKey) & result)
            {
                result = cert.GetPublicKeyString().Equals(publicKey);

                if (!result)
                    error = "ValidateCertificate: Public Key doesn't match with the expected one!";
            }

            return result;
        }
        /// <summary>
        /// Validate x509 certificate
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="web"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        internal static bool ValidateCertificate(X509Certificate cert, X509Chain chain, bool web, out string error, bool skipCheckChain = false)
        {
            X509Certificate2 cert2 = null;
            try
            {
                cert2 = new X509Certificate2(cert);
            }
            catch (Exception ex)
            {
                error = "ValidateCertificate: No digital signature found: " + ex.Message;
                return false;
            }

            bool chainIsValid;
            // When the chain is skipped, chain may be null, because it is only used by Build.
            if (skipCheckChain)
            {
                chainIsValid = true;
            }
            else
            {
                chainIsValid = chain.Build(cert2);
            }
            
            if (chainIsValid)
            {
                string name;
                if (web)
                {
                    name = "CN=vendor.example, O=Example Devices Inc., L=Sampleville, S=Samplestate, C=US";
                }
                else
                {
                    name = "CN=\"Example Devices, Inc\", O=\"Example Devices, Inc\", L=sampleville, S=Samplestate, C=US";
                }
                // The subject must match this exact distinguished name string, including quotes,
                // spacing and case.
                if (cert2.SubjectName.Name.Equals(name))
                {
                    error = string.Empty;
                    return true;
                }
                else
                {
                    error = "ValidateCertificate: Publisher Information not correct: " + cert2.SubjectName.Name;
                    return false;
                }
            }
            else
            {
                // The message names self-signing, but any chain build failure ends here.
                error = "Chain Not Valid(certificate is self - signed): " + cert2.SubjectName.Name;
                return false;
            }
        }
        /// <summary>
        /// The subject the web update server's certificate must carry.
        /// </summary>
        internal const string ExpectedCertificateSubject = "CN=vendor.example, O=Example Devices Inc., L=Sampleville, S=Samplestate, C=US";

        /// <summary>
        /// Validates a server certificate in a TLS validation callback: the TLS checks must have
        /// passed (sslPolicyErrors None, which includes the chain) and the subject must be the
        /// expected one.
        /// </summary>
        internal static bool ValidateCertificate(X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors, string expectedSubject, out string error)
        {
            if (cert == null || chain == null)
            {
                error = "ValidateCertificate: No certificate or chain";
                return false;
            }

            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                error = "ValidateCertificate: TLS validation failed: " + sslPolicyErrors;
                return false;
            }

            var subject = new X509Certificate2(cert).SubjectName.Name;
            if (!subject.Equals(expectedSubject))
            {
                error = "ValidateCertificate: Publisher Information not correct: " + subject;
                return false;
            }

            error = string.Empty;
            return true;
        }
        /// <summary>
        /// Verifies the certificate matches the PublicKey
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns>True if the public keys match</returns>
        private static bool PinPublicKey(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (certificate == null || chain == null)
                return false;

            // Check to see if SSL Validation failed for some reason
            if (sslPolicyErrors != SslPolicyErrors.None)
                return false;

            // Check public key
            if (certificate.GetPublicKeyString().Equals(PublicKey))
                return true;

            return false;
        }
        #endregion
    }
}
