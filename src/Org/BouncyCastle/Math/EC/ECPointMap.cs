/*
 * Single-method contract that maps one elliptic curve point to another point.
 */
using System;

namespace Org.BouncyCastle.Math.EC
{
    public interface ECPointMap
    {
        ECPoint Map(ECPoint p);
    }
}
