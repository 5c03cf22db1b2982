/*
 * Turns collisions and breakages of scene objects into score events and chaos points, and hands
 * them to LevelScore. A ScoreEvent carries the amounts, texts and position. An actor scores a hit
 * only from an object on ScoreLayers that moves fast enough and whose parent actor is Important.
 * After that hit it becomes Important itself, so a chain of knocked objects keeps scoring. Hits
 * and breaks keep only the best-paying pending score, and Update reports it once no new hit has
 * come for ScoreGraceTime seconds.
 */
using UnityEngine;

namespace Crossing.Levels
{
    [System.Serializable]
    public class ScoreEvent
    {
        public int Score;
        public string Text;
        public int AssistScore;
        public string AssistText;

        public Vector3 Position;
        /// <summary>
        /// Null unless given; the constructor never sets RawAnimation.
        /// </summary>
        public Vector3? Velocity;
        public string RawAnimation;

        public ScoreEvent(Vector3 position, int score, string text, int assistScore = 0, string assistText = "", Vector3? velocity = null)
        {
            Position = position;
            Velocity = velocity;
            Score = score;
            Text = text;
            AssistScore = assistScore;
            AssistText = assistText;
        }
    }

    public class ScoreEventActor : MonoBehaviour
    {
        /// <summary>
        /// Seconds after the latest hit before the pending best score is reported.
        /// </summary>
        public float ScoreGraceTime = 0.1f;

        [Header("Setup")]
        public string Name;
        public bool Important;
        public int AssistScore;

        public int HitScore;
        public string HitScoreText;
        public int BreakScore;
        public string BreakScoreText;

        public float ChaosScore;
        public float ChaosBreakScore;

        public float MinHitScoreVelocity;
        public LayerMask ScoreLayers;

        public bool Once;
        public bool BreakOnHit;

        [Header("Debug")]
        public bool Broken;
        public ScoreEventActor Origin;
        public int Hits;

        /// <summary>
        /// Null when nothing is pending. A hit or a scoring break sets it, and reporting clears it.
        /// </summary>
        private float? lastHitTime;
        /// <summary>
        /// The best pending score and its texts. These are not reset after reporting, so a later
        /// hit must beat this total to replace them.
        /// </summary>
        private int tempScore;
        private string tempText;
        private int tempAssistScore;
        private string tempAssistText;

        private void Update()
        {
            // Example: with ScoreGraceTime 0.1 and hits at 1.00 and 1.05, the event is sent once,
            // on the first frame after 1.15, carrying the best score.
            if (lastHitTime.HasValue && Time.time- lastHitTime.Value > ScoreGraceTime)
            {
                var scoreEvent = new ScoreEvent(transform.position, tempScore, tempText, tempAssistScore, tempAssistText);
                LevelScore.Instance.AddTemp(scoreEvent, false);
                lastHitTime = null;
            }
        }

        void OnJointBreak(float force)
        {
            Break();
        }

        public void Break()
        {
            if (Broken)
                return;

            Broken = true;

            // A break scores and adds chaos only for an actor that is Important and has an Origin.
            // Broken is set in every case, so a second break scores nothing.
            if (Important && Origin)
            {
                // Example: a pending hit worth 10 with assist 5 totals 15. A BreakScore of 20 with
                // assist 5 gives 25, which is greater than 15, so it replaces the pending hit.
                if (BreakScore + Origin.AssistScore > tempScore + tempAssistScore)
                {
                    // Opens a grace window of its own, as a hit does, so the break is reported.
                    lastHitTime = Time.time;
                    tempScore = BreakScore;
                    tempText = BreakScoreText;
                    tempAssistScore = Origin.AssistScore;
                    tempAssistText = Origin.Name;
                }

                LevelScore.Instance.AddChaos(ChaosBreakScore);
            }
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (collision.contacts.Length <= 0 || Broken || (Once && Hits > 0))
                return;

            // Tests whether the other object's layer bit is set in ScoreLayers; for example, layer
            // 8 is mask bit 256.
            var layerContains = (ScoreLayers & 1 << collision.gameObject.layer) == 1 << collision.gameObject.layer;

            if (layerContains)
            {
                var sqrMinimumVelocity = MinHitScoreVelocity * MinHitScoreVelocity;

                // Squared speeds are compared to avoid square roots. The other rigidbody's own
                // velocity is used when it has one, otherwise the contact's relative velocity.
                if ((collision.rigidbody && collision.rigidbody.velocity.sqrMagnitude > sqrMinimumVelocity) ||
                    (!collision.rigidbody && collision.relativeVelocity.sqrMagnitude > sqrMinimumVelocity))
                {
                    var origin = collision.gameObject.GetComponentInParent<ScoreEventActor>();

                    if (origin && origin.Important)
                    {
                        Origin = origin;
                        // Becoming Important lets this actor pass scoring on to whatever it hits
                        // next.
                        Important = true;
                        // Every qualifying hit restarts the grace window, even one that doesn't
                        // beat the pending score.
                        lastHitTime = Time.time;

                        if (HitScore + Origin.AssistScore > tempScore + tempAssistScore)
                        {
                            tempScore = HitScore;
                            tempText = HitScoreText;
                            tempAssistScore = Origin.AssistScore;
                            tempAssistText = Origin.Name;
                        }                        

                        Hits += 1;

                        // Chaos is added only for the first counted hit.
                        if (Hits <= 1)
                            LevelScore.Instance.AddChaos(ChaosScore);

                        if (BreakOnHit)
                            Break();
                    }
                }
            }

        }
    }
}
