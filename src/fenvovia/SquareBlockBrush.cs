/*
 * Holds a set of sprites assigned in the Inspector and returns one by array index.
 */
using UnityEngine;

namespace fenvovia
{
    public class SquareBlockBrush : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] brush = null;

        public Sprite GetBrushSprite(int index)
        {
            return brush[index];
        }
    }
}
