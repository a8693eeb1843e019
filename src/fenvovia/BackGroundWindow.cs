/*
 * A window type with no behaviour beyond what BaseUIWindow supplies.
 */
using UnityEngine;

namespace fenvovia
{
    public class BackGroundWindow : BaseUIWindow
    {
    }
}
