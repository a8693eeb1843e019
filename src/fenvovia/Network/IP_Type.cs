/*
 * Server targets; personal_server is 0 and so the default value.
 */
using UnityEngine;

namespace fenvovia.Network
{
    public enum IP_Type
    {
        personal_server,
        test_server,
        official_server
    }
}
