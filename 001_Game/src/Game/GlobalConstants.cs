// Holds the game-wide timing constants that the battle reads outside Constants.
namespace Game
{
    public static class GlobalConstants
    {
        public static readonly float sceneBGFadeDuration = 0.5f;
    }
}
