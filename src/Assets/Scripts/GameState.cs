/*
 * Round phases, from setup through play to a won or lost end.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public enum GameState
    {
        Start,
        BirdMovingToSlingshot,
        Playing,
        Won,
        Lost
    }
}
