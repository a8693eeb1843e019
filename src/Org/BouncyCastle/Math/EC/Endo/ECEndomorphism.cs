/*
 * Endomorphism contract that exposes a point map and says whether that map is efficient.
 */
using System;

namespace Org.BouncyCastle.Math.EC.Endo
{
    public interface ECEndomorphism
    {
        ECPointMap PointMap { get; }

        bool HasEfficientPointMap { get; }
    }
}
