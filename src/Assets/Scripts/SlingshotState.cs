/*
 * States of the slingshot: idle, being pulled, or with a bird in flight.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public enum SlingshotState
    {
        Idle,
        UserPulling,
        BirdFlying
    }
}
