/*
 * Finite field described by its characteristic and its dimension.
 */
using System;

namespace Org.BouncyCastle.Math.Field
{
    public interface IFiniteField
    {
        BigInteger Characteristic { get; }
        int Dimension { get; }
    }
}
