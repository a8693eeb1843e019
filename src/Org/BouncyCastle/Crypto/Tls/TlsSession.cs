/*
 * Contract for a TLS session: export its parameters, expose its ID, invalidate it, and report
 * whether it can be resumed.
 */
namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsSession
    {
        SessionParameters ExportSessionParameters();

        byte[] SessionID { get; }

        void Invalidate();

        bool IsResumable { get; }
    }
}
