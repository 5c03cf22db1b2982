/*
 * Declares an empty serializable class with no fields or behaviour.
 */
using System;
using UnityEngine;

namespace Crossing.Levels
{
    [Serializable]
    public class LevelSetup
    {
    }
}
