/*
 * Success callback that receives the result as a string.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void OnSuccess(string result);

}
