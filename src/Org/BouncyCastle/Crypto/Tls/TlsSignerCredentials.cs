/*
 * Credentials that turn a supplied hash into a certificate signature and report which signature
 * and hash algorithm pair they use.
 */
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSignerCredentials : TlsCredentials
    {
        byte[] GenerateCertificateSignature(byte[] hash);

        SignatureAndHashAlgorithm SignatureAndHashAlgorithm { get; }
    }
}
