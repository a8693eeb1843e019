/*
 * Game kinds; None is 0, so an unset value reads as None.
 */
using UnityEngine;

namespace fenvovia
{
    public enum GameType
    {
        None,
        LineGame,
        FillGame,
        RollingGame,
        OneLineGame,
        FlodingGame
    }
}
