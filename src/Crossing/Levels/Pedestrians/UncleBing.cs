/*
 * When the game enters the Level state, removes any ScriptedDialog from the two assigned
 * pedestrians and seats Guy in the player's car. It subscribes in Start and unsubscribes in
 * OnDestroy, so it reacts to each later entry into Level, not just the first.
 */
using Crossing.Levels.Dialogs;
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Levels.Pedestrians
{
  public class UncleBing : MonoBehaviour
  {
    public Pedestrian Guy;
    public Pedestrian Boss;

    private void Start()
    {
      StateManager.Instance.OnEnter.AddListener(OnLevelEnter);
    }

    private void OnLevelEnter(State state)
    {
      if (state != State.Level)
      {
        return;
      }

      // Start the guy in the car
      if (Guy)
      {
        var scriptedStory = Guy.GetComponentInChildren<ScriptedDialog>();
        if (scriptedStory)
        {
          Destroy(scriptedStory);
        }

        Guy.EnterCar(PlayerCar.Instance);
      }
      if (Boss)
      {
        var scriptedStory = Boss.GetComponentInChildren<ScriptedDialog>();
        if (scriptedStory)
        {
          Destroy(scriptedStory);
        }
      }
    }

    private void OnDestroy()
    {
      StateManager.Instance.OnEnter.RemoveListener(OnLevelEnter);
    }
  }
}
