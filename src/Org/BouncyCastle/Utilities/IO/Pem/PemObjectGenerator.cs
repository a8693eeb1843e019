namespace Org.BouncyCastle.Utilities.IO.Pem
{
    /**
    * General purpose writer for OpenSSL PEM objects.
    */
    public interface PemObjectGenerator
    {
        /// <summary>
        /// Produces one PemObject for a PEM writer to output.
        /// </summary>
        PemObject Generate();
    }
}
