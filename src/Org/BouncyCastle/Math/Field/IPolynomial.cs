/*
 * Polynomial described by its degree and the exponents it reports as present.
 */
using System;

namespace Org.BouncyCastle.Math.Field
{
    public interface IPolynomial
    {
        int Degree { get; }
        int[] GetExponentsPresent();
    }
}
