/*
 * Asks the server to activate a skin item. The type is checked against Models.con.skinItems first,
 * and an unknown type throws ArgumentException.
 */
using drataVio.models;

namespace drataVio.core.actions {
public sealed class ActivateSkinItem : AbstractUserAction<DefaultResult> {

	public ActivateSkinItem(ActionButton button, string type) : base("activateSkinItem", button) {
		if (!Models.con.skinItems.ContainsKey(type)) {
			throw new System.ArgumentException(@"type = " + type);
		}

		AddField("type", type);
	}
}
}
