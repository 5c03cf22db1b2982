/*
 * Records keyboard and on-screen control input and writes it to a JSON replay file when a level
 * unloads, but only when running in the editor. Awake hooks level load to name the file after the
 * scene plus the current UTC tick count, and hooks level unload to Save. LateUpdate samples input
 * every frame but stores a snapshot only when it differs from the last stored one. Save writes
 * filename and snapshots out and then resets both, so each level gets its own file.
 */
using Crossing.Interface;
using FullInspector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Crossing.Levels.Replays
{
    public class ReplayRecorder : BaseBehavior
    {
        private string filename;
        private List<InputSnapshot> snapshots = new List<InputSnapshot>();

        protected override void Awake()
        {
            base.Awake();

            if (!Application.isEditor)
            {
                // Outside the editor the component removes itself before subscribing to level
                // events, so nothing is sampled or written.
                Destroy(this);
                return;
            }

            LevelParent.Instance.OnLoadLevel.AddListener(level => {
                filename = level.Info.Instance.SceneName + "_" + DateTime.UtcNow.Ticks;
            }, true);

            LevelParent.Instance.OnUnloadLevel.AddListener(Save);
        }

        private void LateUpdate()
        {
            var snap = new InputSnapshot();
            snap.Up = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || ControlButton.Gas;
            snap.Down = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || ControlButton.Brake;
            snap.Left = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || ControlButton.SteeringLeft;
            snap.Right = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || ControlButton.SteeringRight;
            snap.Time = Time.timeSinceLevelLoad;

            if (snapshots.Count == 0)
                snapshots.Add(snap);
            else
            {
                var last = snapshots[snapshots.Count - 1];
                // InputSnapshot's own Equals decides whether a frame adds a new entry.
                if (!snap.Equals(last))
                    snapshots.Add(snap);
            }
        }

        private void Save()
        {
            // Nothing is written if no frame was recorded or no level load named the file. Either
            // way the state is reset below, so the next level starts empty.
            if (snapshots.Count > 0 && !string.IsNullOrEmpty(filename))
            {
                var path = Application.persistentDataPath + "/" + filename + ".replay";
                var content = JsonConvert.SerializeObject(snapshots);

                File.WriteAllText(path, content);
            }

            filename = string.Empty;
            snapshots.Clear();
        }
    }
}
