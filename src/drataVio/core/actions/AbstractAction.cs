/*
 * Base for server requests. Each action collects string fields (always starting with "action"),
 * headers, an HTTP method and a serialization binder that maps type names in replies to classes.
 * Run hands the action to App.instance.request.SendSocketRequest, and the request layer calls back
 * exactly one of OnSuccess, OnError, OnHttpError or OnJsonError. Success and server-error replies
 * first apply the returned models and queue server events; then hooks and delegates run. Every
 * outcome ends by raising the static OnEndAction.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using drataVio.core.caching;
using drataVio.models;
using drataVio.models.payment;
using drataVio.models.profiles;
using UnityEngine.UI;
using Unity.IO.Compression;
using drataVio.core.serverEvent;
using System.Text;

namespace drataVio.core.actions {

public abstract class AbstractAction {
	/// <summary>
	/// Static, so it is shared by all actions; raised after each finished request, whatever the
	/// outcome.
	/// </summary>
	public static event Action OnEndAction;
	
	/// <summary>
	/// Maps type names found in replies to the classes to build. It is used by DEFAULT_BINDER and
	/// copied into any action-specific mappings.
	/// </summary>
	public static readonly Dictionary<string, Type> DEFAULT_MAPPINGS = new Dictionary<string, Type> {
		{"user", typeof(UserProfile)},
		{"userProfile", typeof(UserProfileable)},
		{"group", typeof(GroupProfile)},
		{"npc", typeof(NpcProfile)},
		{"admin", typeof(AdminProfile)},
		{"paymentProduct", typeof(PaymentProductModel)},
		{"paymentProductCollection", typeof(PaymentProductCollectionModel)},
		{"paymentProductWithBags", typeof(PaymentProductWithBagsModel)},
		{"clearMapEvent", typeof(ClearMapEvent)},
		{"groupWarEndEvent", typeof(GroupWarEndEvent)},
		{"achievementEvent", typeof(AchievementEvent)},
		{"rankUpEvent", typeof(RankUpEvent)},
		{"questEvent", typeof(QuestEvent)},
		{"questDailyEvent", typeof(QuestDailyEvent)},
		{"battleStartEvent", typeof(BattleStartEvent)},
		{"battleReportEvent", typeof(BattleReportEvent)},
		{"hasBeenAttackedEvent", typeof(HasBeenAttackedEvent)},
		{"groupJoinedEvent", typeof(GroupJoinedEvent)},
		{"deleteGroupEvent", typeof(DeleteGroupEvent)},
		{"dismissedFromGroupEvent", typeof(DismissedFromGroupEvent)},
		{"transportRazziaEvent", typeof(TransportRazziaEvent)},
		{"transportPatrolEvent", typeof(TransportPatrolEvent)},
		{"unlockUnitEvent", typeof(UnlockUnitEvent)},
		{"groupRankChangedEvent", typeof(GroupRankChangedEvent)},
		{"xmasStarsEvent", typeof(XmasStarEvent)},
		{"xmasRewardEvent", typeof(XmasRewardEvent)},
		{"halloweenTokenEvent", typeof(HalloweenTokenEvent)},
		{"halloweenRewardEvent", typeof(HalloweenRewardEvent)},
		{"chatMessageEvent", typeof(ChatMessageEvent)},
		{"modelsEvent", typeof(ModelsEvent)},
		{"userHofEvent", typeof(UserHofEvent)},
		{"groupHofEvent", typeof(GroupHofEvent)},
		{"happeningStartEvent", typeof(HappeningStartEvent)},
		{"happeningEndEvent", typeof(HappeningEndEvent)},
		{"happeningWinEvent", typeof(HappeningWinEvent)},
		{"durationItemExpiredEvent", typeof(DurationItemExpiredEvent)},
		{"soldDecorationWareEvent", typeof(SoldDecorationWareEvent)},
		{"challengeRankUpEvent", typeof(ChallengeRankUpEvent)},
		{"unlockChallengeEvent", typeof(UnlockChallengeEvent)},
		{"outpostRobberyEvent", typeof(OutpostRobberyEvent)},
		{"outpostRobbedEvent", typeof(OutpostRobbedEvent)},
		{"transportBlockEvent", typeof(TransportBlockEvent)},
		{"freeCoinEarnEvent", typeof(FreeCoinEarnEvent)},
		{"paymentCoinEarnEvent", typeof(PaymentCoinEarnEvent)},
		{"askForReviewEvent", typeof(AskForReviewEvent)},
		{"partnerPixelEvent", typeof(PartnerPixelEvent)},
		{"groupWarAssignmentFailed", typeof(GroupWarAssignmentFailedEvent)}
	};

	/// <summary>
	/// Shared by every action constructed without additional mappings.
	/// </summary>
	protected static readonly System.Runtime.Serialization.SerializationBinder DEFAULT_BINDER = new Binder(DEFAULT_MAPPINGS);
	
	/// <summary>
	/// The null check covers the case of no subscribers.
	/// </summary>
	protected void SendEndEvent(){
		if (OnEndAction != null)
			OnEndAction ();
	}
}

public abstract class AbstractAction<T> : AbstractAction, RequestAction<T>, SocketHttpCacheable where T : AResult {

	private readonly string _name;

	private readonly System.Runtime.Serialization.SerializationBinder _binder;
		
	/// <summary>
	/// Request parameters. Keys are unique because AddField uses Dictionary.Add.
	/// </summary>
	private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();
	
	private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

	private OnSuccessDelegate _successDelegate;
	
	private OnErrorDelegate _errorDelegate;

	private HttpMethod _httpMethod;

	/// <summary>
	/// Cache for GetIdentifier, filled on the first call that builds one.
	/// </summary>
	private string identifier = null;

	/// <summary>
	/// Throws on a null or empty name. When additionalMappings is given, the defaults are written
	/// into that same dictionary, overwriting any clashing keys, and it becomes this action's
	/// binder table.
	/// </summary>
	protected AbstractAction(string name, HttpMethod httpMethod, Dictionary<string, Type> additionalMappings = null) {
		if (string.IsNullOrEmpty(name)) {
			throw new ArgumentException(@"name = " + name);
		}

		_httpMethod = httpMethod;

		System.Runtime.Serialization.SerializationBinder binder;
		if (additionalMappings == null) {
			binder = DEFAULT_BINDER;
		} else {
			foreach (var keyValuePair in DEFAULT_MAPPINGS) {
				additionalMappings[keyValuePair.Key] = keyValuePair.Value;
			}
			binder = new drataVio.core.actions.Binder(additionalMappings);
		}

		_name = name;
		_binder = binder;

		// Every request carries its name as the "action" field, so a subclass adding "action"
		// again would throw.
		AddField("action", _name);
	}
	
	/// <summary>
	/// Shorthand for a POST with default mappings.
	/// </summary>
	protected AbstractAction(string name) : this(name, HttpMethod.Post, null) {
	}

	public System.Runtime.Serialization.SerializationBinder GetBinder() {
		return _binder;
	}

	public string GetName() {
		return _name;
	}

	public Dictionary<string, string> GetFields() {
		return _fields;
	}

	public Dictionary<string, string> GetHeaders() {
		return _headers;
	}

	/// <summary>
	/// Builds "key=value" pairs joined by "&amp;" in the dictionary's enumeration order: fields
	/// action=getUser and userID=5 give "action=getUser&amp;userID=5". The result is cached, so
	/// fields added after the first build are not reflected.
	/// </summary>
	public string GetIdentifier() {
		if (identifier == null) {
			// POST requests, or an action with no fields, get an empty string, which is not cached
			// and is recomputed on each call.
			if (_httpMethod == HttpMethod.Post || _fields.Count == 0) {
				 return string.Empty;
			}

			var sb = new StringBuilder();
			foreach (KeyValuePair<string, string> field in _fields) {
				sb.Append(field.Key).Append("=").Append(field.Value).Append("&");
			}

			// Drops the trailing "&" left by the loop.
			identifier = sb.ToString(0, sb.Length - 1);
		}

		return identifier;
	}

	public HttpMethod GetHttpMethod() {
		return _httpMethod;
	}

	/// <summary>
	/// A failed transport or an unreadable answer carries no result: the error delegate gets null,
	/// then the end event runs.
	/// </summary>
	public virtual void OnHttpError(SocketConnection.HttpSocketResponse response) {
		OnFailure();
	}

	public virtual void OnJsonError(Exception exception) {
		// Shows a fixed protocol-error dialog before the shared failure path.
		Dialog.Error(@"Protocol error", null);
		OnFailure();
	}

	/// <summary>
	/// No parsed result exists on these paths, so the error delegate receives null.
	/// </summary>
	private void OnFailure() {
		if (_errorDelegate != null) {
			_errorDelegate(null);
		}
		SendEndEvent ();
	}

	/// <summary>
	/// Models and events from the reply are applied even on error, before the dialog. The error
	/// delegate then gets the reply's result, and the end event follows.
	/// </summary>
	public virtual void OnError(Response<T> response) {
		OnResponse(response);
	
		// Only ERROR_FEEDBACK shows the server's own text; any other status shows the generic
		// localized server error.
		if (response.statusCode == Response.StatusCode.ERROR_FEEDBACK) {
			Dialog.Error(response.msg, null);
		} else {
			Dialog.Error(Models.i18n.Get("errServerGeneral"), null);
		}

		if (_errorDelegate != null) {
			_errorDelegate(response.result);
		}
		SendEndEvent ();
	}

	/// <summary>
	/// Order: apply models and events, run the subclass hook, then the success delegate, then the
	/// end event.
	/// </summary>
	public virtual void OnSuccess(Response<T> response) {
		OnResponse(response);
		OnSuccess(response.result);
		if (_successDelegate != null) {
			_successDelegate(response.result);
		}
		SendEndEvent ();
	}

	private void UpdateModels(Response.Models models) {
		// GET replies are not expected to carry models: the assert flags one that does, and the
		// method returns without applying anything.
		if (_httpMethod == HttpMethod.Get) {
			UnityEngine.Debug.Assert(models == null);
			return;
		}

		// All sources are updated before any fires, so each listener sees every model from this
		// reply already applied.
		ChangeEventSource<Localization>.MaybeUpdate(models.i18n);
		ChangeEventSource<Constants>.MaybeUpdate(models.con);
		ChangeEventSource<All>.MaybeUpdate(models.all);
		ChangeEventSource<User>.MaybeUpdate(models.user);
		ChangeEventSource<Town>.MaybeUpdate(models.town);
		ChangeEventSource<Map>.MaybeUpdate(models.map);
		ChangeEventSource<Group>.MaybeUpdate(models.group);
		ChangeEventSource<Wares>.MaybeUpdate(models.wares);

		// The non-short-circuit |= makes every source fire its own event if it changed;
		// Models.MaybeFire is told whether any of them did.
		var fires = ChangeEventSource<Localization>.FireIfUpdated();
		fires |= ChangeEventSource<Constants>.FireIfUpdated();
		fires |= ChangeEventSource<All>.FireIfUpdated();
		fires |= ChangeEventSource<User>.FireIfUpdated();
		fires |= ChangeEventSource<Town>.FireIfUpdated();
		fires |= ChangeEventSource<Map>.FireIfUpdated();
		fires |= ChangeEventSource<Group>.FireIfUpdated();
		fires |= ChangeEventSource<Wares>.FireIfUpdated();
		Models.MaybeFire(fires);
	}

	/// <summary>
	/// Server events in the reply are queued in ServerEventStore for later handling.
	/// </summary>
	private void OnResponse(Response<T> response) {
		if (response.models != null) {
			UpdateModels(response.models);
		}

		if (response.events != null) {
			ServerEventStore.AddEvents(response.events);
		}
	}

	/// <summary>
	/// Hook for subclasses, called before the success delegate; the base does nothing.
	/// </summary>
	protected virtual void OnSuccess(T result) {
	}

	/// <summary>
	/// A duplicate field name makes Dictionary.Add throw ArgumentException.
	/// </summary>
	public void AddField(string fieldName, string value) {
		_fields.Add(fieldName, value);
	}
	
	public void AddField(string fieldName, int value) {
		_fields.Add(fieldName, value.ToString());
	}

	/// <summary>
	/// Booleans are sent as "1" or "0".
	/// </summary>
	public void AddField(string fieldName, bool value) {
		_fields.Add(fieldName, value ? "1" : "0");
	}
	
	public void AddHeader(string headerName, string value) {
		_headers.Add(headerName, value);
	}

	/// <summary>
	/// Fluent setter that can be used only once: a second call throws, so the Run overloads that
	/// take delegates also throw on an action whose delegate is already set.
	/// </summary>
	public AbstractAction<T> SetOnSuccess(OnSuccessDelegate successDelegate) {
		if (_successDelegate != null) {
			throw new InvalidOperationException(@"successDelegate already set");
		}
		_successDelegate = successDelegate;
		return this;
	}
	
	public AbstractAction<T> SetOnError(OnErrorDelegate errorDelegate) {
		if (_errorDelegate != null) {
			throw new InvalidOperationException(@"errorDelegate already set");
		}
		_errorDelegate = errorDelegate;
		return this;
	}
	
	/// <summary>
	/// Overridable so that AbstractUserAction can disable its button before sending.
	/// </summary>
	public virtual void Run() {
		App.instance.request.SendSocketRequest(this);
	}
	
	public void Run(OnSuccessDelegate successDelegate) {
		SetOnSuccess(successDelegate).Run();
	}

	public void Run(OnSuccessDelegate successDelegate, OnErrorDelegate errorDelegate) {
		SetOnSuccess(successDelegate).SetOnError(errorDelegate).Run();
	}

	/// <summary>
	/// Both delegates get the parsed result; the error delegate gets null after a transport or JSON
	/// failure.
	/// </summary>
	public delegate void OnErrorDelegate(T result);

	public delegate void OnSuccessDelegate(T result);

}
}
