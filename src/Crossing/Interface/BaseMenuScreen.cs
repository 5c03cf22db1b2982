/*
 * A menu screen that moves the game camera to the position named by CameraPosition on entering.
 */
using FullInspector;
using cydarel.Interface;
using Crossing.Cameras;

namespace Crossing.Interface {
	public abstract class BaseMenuScreen : MenuScreen {
		[InspectorCategory("Setup")]
		public string CameraPosition;

		public override void StateEnter() {
			base.StateEnter();

			CrossingCamera.Instance.ChangePosition(CameraPosition);
		}
	}
}
