/*
 * Central scene controller. Controllers exposes the sub-controllers of the single GameController
 * assigned in Awake. Navigation uses a stack of view states seeded with the map and town defaults;
 * ViewBack never pops below those two, and ToggleMap swaps the top two entries.
 * _transitionIsRunning allows one transition at a time: navigation requests made during one are
 * dropped, while UpdateView is deferred to the end of the running chain. Start subscribes to model
 * events and then resolves startPromise.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using RSG;
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.models;
using drataVio;
using drataVio.tutorial;
using drataVio.town;
using drataVio.map;
using battle;
using drataVio.core.actions;
using scene.transitions;
using scene.audio;
using drataVio.models.types;
using evbetia.core.payment;

namespace scene
{
/// <summary>
/// Each accessor reads GameController.instance on every call, so it is usable only after Awake has
/// assigned it.
/// </summary>
public static class Controllers
{
	public static BattleController battle
	{
		get { return GameController.instance.battle; }
	}

	public static TownController town
	{
		get { return GameController.instance.town; }
	}

	public static NpcTownController npc
	{
		get { return GameController.instance.npc; }
	}

	public static ChallengeTownController challenge
	{
		get { return GameController.instance.challenge; }
	}

	public static GroupWarTownController groupWar
	{
		get { return GameController.instance.groupWar; }
	}

	public static TransportTownController transport
	{
		get { return GameController.instance.transport; }
	}

	public static OutpostTownController outpost
	{
		get { return GameController.instance.outpost; }
	}

	public static MapController map
	{
		get { return GameController.instance.map; }
	}
}

public class GameController : MonoBehaviour
{
	[Flags]
	private enum Mode
	{
		ADD = 0x1,
		REPLACE = 0x2,
	}
	
	public static GameController instance;
	/// <summary>
	/// Static so other code can chain on it before the controller exists; it resolves at the end of
	/// Start, after all subscriptions are made.
	/// </summary>
	public static readonly Promise startPromise = new Promise ();

	public TownController town;
	public MapController map;
	public NpcTownController npc;
	public ChallengeTownController challenge;
	public GroupWarTownController groupWar;
	public TransportTownController transport;
	public OutpostTownController outpost;
	public BattleController battle;
	public Button pvpButton;
	public prefabs.GroupWarCountdown groupWarCountdown;
	public prefabs.GroupWarStandings groupWarStandings;
	public prefabs.InfoOverlay infoOverlay;
	public IntroController intro;
	public AView[] views;
	private bool _transitionIsRunning;
	
	/// <summary>
	/// The top of the stack (Peek) is the current state.
	/// </summary>
	public Stack<IViewState> _stateHistory = new Stack<IViewState>();
	public IPaymentController payment;
	/// <summary>
	/// Holds at most one pending update; a later UpdateView during the same transition replaces the
	/// earlier one.
	/// </summary>
	private Func<IPromise> UpdateViewDeferred;

	private void Awake()
	{
		instance = this;
		foreach (AView view in views)
		{
			view.Init();
		}

		// Map is pushed first so that town is the current state at startup.
		_stateHistory.Push(new MapController.DefaultState());
		_stateHistory.Push(new TownController.DefaultState());
		payment = new UnityPaymentController ();

		// disable highlights
		Button[] buttons = Resources.FindObjectsOfTypeAll<Button> ();
		// FindObjectsOfTypeAll also returns inactive buttons, so every ColorTint button gets its
		// highlight colour set equal to its normal colour.
		foreach (Button button in buttons) {
			if (button.transition == Selectable.Transition.ColorTint) {
				ColorBlock cb = button.colors;
				cb.highlightedColor = cb.normalColor;
				button.colors = cb;
			}
		}
	}

	private void Start()
	{
		ChangeEventSource<User>.Changed += OnUserChanged;
		ChangeEventSource<Town>.Changed += OnTownChanged;
		ChangeEventSource<Map>.Changed += OnMapChanged;

		Models.AddListener (Models.Types.group | Models.Types.all, RefreshGroupWarInfo);

		Settings.INFO_OVERLAY.Changed += OnInfoOverlayChanged;
		// Applied once here because Changed fires only when the value changes.
		this.OnInfoOverlayChanged (Settings.INFO_OVERLAY.IsEnabled ());
		startPromise.Resolve ();
	}

	private void OnInfoOverlayChanged (bool isEnabled)
	{
		infoOverlay.SetActive(isEnabled);
	}

	private void OnUserChanged()
	{
		HandleFullscreens();
	}

	private static void HandleFullscreens ()
	{
		// The verification prompt takes precedence; the name prompt shows only for verified users.
		if (Models.user.needsVerification)
		{
			prefabs.Fullscreen.Show ("verifyEmail");
		}
		else if (string.IsNullOrEmpty (Models.user.name))
		{
			prefabs.Fullscreen.Show ("nameOrLogin");
		}
	}

	private void RefreshGroupWarInfo ()
	{
		this.groupWarCountdown.Refresh ();
		this.groupWarStandings.Refresh ();
	}

	private void OnTownChanged ()
	{
		prefabs.Feedback.AddTutorialStep (Tutorial.TrainingStep ())
			.AddTutorialStep (Tutorial.TelegraphReadyStep ())
			.AddTutorialStep (Tutorial.EnergyStep ())
			.Show ();
	}

	private void OnMapChanged ()
	{
		prefabs.Feedback.AddTutorialStep (Tutorial.OutpostAvailableStep ())
			.Show ();
	}

	public void OnLastViewInstantClick ()
	{
		Sound.BUTTON.Play ();
		this.ViewBackInstant ();
	}

	public void ViewBackInstant ()
	{
		ViewBack (Transitions.INSTANT);
	}

	public void OnLastViewPanClick ()
	{
		Sound.BUTTON.Play ();
		this.ViewBackPan ();
	}

	public void ViewBackPan ()
	{
		ViewBack (Transitions.PAN);
	}

	public void NextView (ITransition transition, IViewState target, Action customRestoreAction = null)
	{
		AddOrReplaceView (transition, target, Mode.ADD, customRestoreAction);
	}

	public void ReplaceView (ITransition transition, IViewState target, Action customRestoreAction = null)
	{
		AddOrReplaceView (transition, target, Mode.REPLACE, customRestoreAction);
	}

	public void ViewBack (ITransition transition)
	{
		if (this._transitionIsRunning)
		{
			Debug.LogWarning("ViewBack() is skipped, transitionRunning");
			return;
		}
		
		// Two entries means only the seeded map and town states remain.
		if (_stateHistory.Count == 2)
		{
			return;	// Do not navigate back, if history has 2 entries
		}

		this._transitionIsRunning = true;
		// The current state is popped without a snapshot, and the new top becomes the target.
		DoRunTransition (transition, this._stateHistory.Pop (), this._stateHistory.Peek());
	}

	public void UpdateView (IViewState updated, params Type[] toUpdate)
	{
		if (this._transitionIsRunning)
		{
			// The deferred closure runs DoUpdateView later and clears itself once that finishes.
			this.UpdateViewDeferred = () => this.DoUpdateView (updated, toUpdate).Then (() => this.UpdateViewDeferred = null);
			return;
		}

		this._transitionIsRunning = true;
		this.DoUpdateView (updated, toUpdate).Done (() => this._transitionIsRunning = false);
	}
	
	private void AddOrReplaceView (ITransition transition, IViewState target, Mode mode, Action customRestoreAction)
	{
		if (this._transitionIsRunning)
		{
			Debug.LogWarning("AddOrReplaceView(" + target + ", " + mode + ") is skipped, transitionRunning");
			return;
		}
		
		this._transitionIsRunning = true;
		IViewState origin = this._stateHistory.Peek();
		// A target of the same type as the current state replaces it instead of stacking, e.g.
		// NextView to a second TownController.DefaultState leaves one entry of that type.
		if (mode == Mode.REPLACE || origin.GetType() == target.GetType())
		{
			this._stateHistory.Pop();
		}
		
		if (customRestoreAction != null)
		{
			// The restore action is attached to the origin, so it runs in OnEnter when navigation
			// returns to that state.
			origin.SetEnterAction (customRestoreAction);
		}

		// The target is pushed only after the transition finishes.
		DoRunTransition (transition, origin.MakeSnapshot (), target, () => this._stateHistory.Push (target));
	}

	private IPromise DoUpdateView (IViewState updated, Type[] toUpdate)
	{
		// Marks every stacked state whose exact type is listed, not only the top. A deeper state
		// is swapped for its update when a transition later reaches it.
		foreach (IViewState state in this._stateHistory)
		{
			if (toUpdate.Contains (state.GetType ()))
			{
				state.Updated = updated;
			}
		}
		
		IViewState current = this._stateHistory.Peek ();
		// Only the current state is replaced right away; with no update for it, a resolved promise
		// is returned.
		return current.Updated == null ? Promise.Resolved () : this.ReplaceUpdated (current);
	}

	private IPromise ReplaceUpdated (IViewState target)
	{
		// Runs an instant transition from the stale state to its update, then swaps the stack top.
		return Transitions.INSTANT.Run(target, target.Updated).Then (() => {
			this._stateHistory.Pop();
			this._stateHistory.Push(target.Updated);
		});
	}

	private void DoRunTransition (ITransition transition, IViewState origin, IViewState target, Action doneHandler = null)
	{
		// Chain order: the transition, then the push handler, then replacement of an updated
		// target, then any deferred update, and finally clearing the flag.
		IPromise thenChain = transition.Run(origin, target);
		if (doneHandler != null)
		{
			thenChain = thenChain.Then(doneHandler);
		}
		if (target.Updated != null)
		{
			thenChain = thenChain.Then(() => ReplaceUpdated(target));
		}
		thenChain = thenChain.Then (() => UpdateViewDeferred != null ? UpdateViewDeferred () : Promise.Resolved ());

		thenChain.Done (() => this._transitionIsRunning = false);
	}

	public void ToggleMap ()
	{
		if (this._transitionIsRunning)
		{
			return;
		}
		Sound.BUTTON.Play ();
		this._transitionIsRunning = true;

		// The origin is snapshotted before the target is popped from beneath it.
		IViewState origin = this._stateHistory.Pop().MakeSnapshot();
		IViewState target = this._stateHistory.Pop();

		DoRunTransition (Transitions.INSTANT, origin, target, () => {
			// The two are pushed back in reverse, so the old second entry becomes current.
			this._stateHistory.Push(origin);
			this._stateHistory.Push(target);
		});
	}

	public void ShowPvPDetails ()
	{
		new GetDuelOpponent (new ActionButton (this.pvpButton))
			.Run (result => {
					// With an active battle the player goes straight to it; otherwise the PvP
					// details window opens.
					if (result.duel.IsBattleActive ())
					{
						Controllers.battle.ShowBattlePlay (result.duel.GetActiveBattle ().battleID);
					}
					else
					{	
						prefabs.Window.Show<prefabs.PvPDetailsPage> ("pvpDetails", wc => wc.UpdateData (result.duel));
					}
				});
	}
}
}
