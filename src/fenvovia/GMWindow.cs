/*
 * Wires the serialized close button to CloseSelf while enabled and unwires it on disable, so
 * listeners do not pile up across re-enables.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    [RequireComponent(typeof(GraphicRaycaster))]
    [RequireComponent(typeof(Canvas))]
    public class GMWindow : BaseUIWindow
    {
        [SerializeField] private Button closeButton;

        void OnEnable()
        {
            closeButton.onClick.AddListener(CloseSelf);
        }

        void OnDisable()
        {
            closeButton.onClick.RemoveAllListeners();
        }
    }
}
