/*
 * Whether a bird is still waiting or has already been launched.
 */
namespace Assets.Scripts
{
    public enum BirdState
    {
        BeforeThrown,
        Thrown
    }
}
