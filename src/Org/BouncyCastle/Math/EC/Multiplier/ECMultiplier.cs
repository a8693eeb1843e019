/*
 * Single-method contract that multiplies an elliptic curve point by a BigInteger scalar.
 */
using System;

namespace Org.BouncyCastle.Math.EC.Multiplier
{
    public interface ECMultiplier
    {
        ECPoint Multiply(ECPoint p, BigInteger k);
    }
}
