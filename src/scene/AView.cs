/*
 * Base for scene views: DoInit runs only on the first Init, and the active state is the
 * GameObject's own activeSelf flag.
 */
using UnityEngine;

namespace scene
{
public abstract class AView : MonoBehaviour, IView
{
	private bool _initialized;

	protected abstract void DoInit ();

	public abstract ACameraController GetCamera ();

	public void Init ()
	{
		if (!this._initialized)
		{
			this.DoInit ();
			this._initialized = true;
		}
	}

	public bool IsActive ()
	{
		return this.gameObject.activeSelf;
	}

	public void SetActive (bool active)
	{
		this.gameObject.SetActive (active);
	}
}
}
