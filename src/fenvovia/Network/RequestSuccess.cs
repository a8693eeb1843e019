/*
 * Success callback generic over Output, the type of the value it receives.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void RequestSuccess<Output>(Output output);

}
