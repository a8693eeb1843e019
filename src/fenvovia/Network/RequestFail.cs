/*
 * Failure callback taking a NetworkError; it cannot be used in place of OnFail.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void RequestFail(NetworkError error);

}
