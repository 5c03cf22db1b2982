/*
 * Stores the four directional inputs at a moment in a replay. Equals compares only the directions,
 * so two snapshots with different Time values count as equal.
 */
using Crossing.Levels.Replays;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Crossing.Levels.Replays
{
  public struct InputSnapshot
  {
    public bool Up;
    public bool Down;
    public bool Left;
    public bool Right;

    public float Time;

    public bool Equals(InputSnapshot other)
    {
      return
        Up == other.Up &&
        Down == other.Down &&
        Left == other.Left &&
        Right == other.Right;
    }
  }
}
