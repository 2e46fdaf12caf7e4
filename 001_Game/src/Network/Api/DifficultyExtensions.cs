/*
 * Maps difficulty values to Japanese labels; NONE and any unlisted value fall through to the same
 * label.
 */
namespace Network.Api
{
public static class DifficultyExtensions
{
    public static string GetLabel(this Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Difficulty.EASY: return "初級";
            case Difficulty.NORMAL: return "中級";
            case Difficulty.HARD: return "上級";
            case Difficulty.NONE:
            default: return "なし";
        }
    }
}
}
