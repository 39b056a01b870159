/*
 * Base navigation state that pairs an IView with a CameraState. OnEnter activates the view, runs
 * the subclass hook, then runs a one-shot custom enter action. OnLeave deactivates the view only
 * when the target uses a different one. MakeSnapshot replaces the stored camera state with the
 * live camera's state.
 */
using System;

namespace scene
{
public abstract class AViewState : IViewState
{
	protected readonly IView view;
	protected CameraState cameraState;
	private Action customEnterAction;

	protected abstract void DoEnter (IViewState origin);

	protected abstract void DoLeave (IViewState target);

	protected AViewState (IView view, CameraState cameraState)
	{
		this.view = view;
		this.cameraState = cameraState;
	}

	public IViewState Updated { get; set; }

	public CameraState GetCameraState ()
	{
		return this.cameraState;
	}

	public IView GetView ()
	{
		return this.view;
	}

	public ACameraController GetViewCamera ()
	{
		return this.view.GetCamera ();
	}

	public virtual IViewState MakeSnapshot ()
	{
		this.cameraState = this.GetViewCamera ().GetState ();
		return this;
	}

	public void SetEnterAction (Action enter)
	{
		this.customEnterAction = enter;
	}

	public void OnEnter (IViewState origin)
	{
		this.view.SetActive (true);
		this.DoEnter (origin);
		if (this.customEnterAction != null)
		{
			this.customEnterAction ();
			// Cleared after it runs, so the action fires on one enter only.
			this.customEnterAction = null;
		}
	}

	public void OnLeave (IViewState target)
	{
		this.DoLeave (target);
		// Moving between two states of the same view keeps that view active.
		if (this.view != target.GetView ())
		{
			this.view.SetActive (false);
		}
	}

	public override string ToString ()
	{
		Type type = this.GetType ();
		string name = (type.IsNested ? type.DeclaringType.Name + "." : string.Empty) + type.Name;
		// A trailing "*" marks a pending enter action, e.g. "TownController.DefaultState*".
		return this.customEnterAction != null ? name + "*" : name;
	}
}
}
