using UnityEngine;

namespace drataVio.cutscene {
	/// <summary>
	/// A scripted scene whose units play their actions; actions end early once it stops running.
	/// </summary>
	public abstract class ACutscene : MonoBehaviour {
		public bool isRunning { get; protected set; }
	}
}
