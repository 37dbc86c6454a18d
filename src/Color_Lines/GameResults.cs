/*
 * Holds the game score in one shared static field, starting at zero.
 */
namespace Color_Lines;

static class GameResults
{
    public static long Score = 0;
}
