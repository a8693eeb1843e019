/*
 * Parameterless callback, so handlers get no data with the notification.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public delegate void OnAppflyerInfoUpdate();
}
