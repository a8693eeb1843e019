/*
 * Failure callback taking a NetworkError; a separate type from RequestFail despite the same
 * signature.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void OnFail(NetworkError error);


}
