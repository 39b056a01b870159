/*
 * Ties a request to an ActionButton: Run disables the controls before sending, and each of the
 * four reply callbacks re-enables them before the base handling. The controls therefore stay
 * non-interactive while the request is pending.
 */
using System;
using System.Collections.Generic;
using prefabs;
using UnityEngine.UI;

namespace drataVio.core.actions {
public abstract class AbstractUserAction<T> : AbstractAction<T> where T : AResult {

	private readonly ActionButton _button;

	protected AbstractUserAction(string name, ActionButton button, HttpMethod httpMethod, Dictionary<string, Type> additionalMappings = null) : base(name, httpMethod, additionalMappings) {
		_button = button;
	}
	
	/// <summary>
	/// Always POST with the default type mappings.
	/// </summary>
	protected AbstractUserAction(string name, ActionButton button) : base(name, HttpMethod.Post) {
		_button = button;
	}



	public override void OnHttpError(SocketConnection.HttpSocketResponse response) {
		_button.EnableButton();
		base.OnHttpError(response);
	}

	public override void OnJsonError(Exception exception) {
		_button.EnableButton();
		base.OnJsonError(exception);
	}
	
	public override void OnError(Response<T> response) {
		_button.EnableButton();
		base.OnError(response);
	}
	public override void OnSuccess(Response<T> response) {
		_button.EnableButton();
		base.OnSuccess(response);
	}

	public override void Run() {
		_button.DisableButton();
		base.Run();
	}
}
}
