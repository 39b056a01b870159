/*
 * Asks the server to activate a town decoration. The id must be a key in
 * Models.con.townDecorations, or ArgumentException is thrown.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
public sealed class ActivateTownDecoration : AbstractUserAction<DefaultResult> {

	public ActivateTownDecoration(ActionButton button, int id) : base("activateTownDecoration", button) {
		if (!Models.con.townDecorations.ContainsKey(id)) {
			throw new ArgumentException(@"id = " + id);
		}
		AddField("id", id);
	}
}
}
