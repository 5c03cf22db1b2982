/*
 * An ability that shows a random line from Lines as a chat dialog in Color at Origin, falling back
 * to the hat's own transform. With no lines it does nothing, though Activate has already spent the
 * cooldown.
 */
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public class BurpHat : Ability
    {
        [Header("Burp Hat")]
        public Transform Origin;
        public Color Color = Color.red;
        public string[] Lines = new string[0];

        protected override void Start()
        {
            base.Start();

            if (!Origin)
                Origin = transform;
        }

        public override void Power()
        {
            if (Lines.Length <= 0)
                return;

            var line = Lines[Random.Range(0, Lines.Length)];
            EffectInterface.Instance.ChatDialog(Origin, line, Color, 0);
        }
    }
}
