/*
 * Tuning values shared by the ball scripts.
 */
namespace Assets.Scripts
{
    public static class Constants
    {
        /// <summary>
        /// Squared speed at or below which a thrown ball starts to fade out.
        /// </summary>
        public static readonly float MinBallFadeVelocity = 0.2f;
        /// <summary>
        /// Collider radius of a ball once it has been moved into the pool.
        /// </summary>
        public static readonly float BirdColliderRadiusBig = 0.35f;
    }
}
