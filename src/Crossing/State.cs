/*
 * Phases from loading through intro and play to level over.
 */
namespace Crossing
{
    public enum State
    {
        Loading,
        LevelIntro,
        Level,
        LevelOver
    }
}
