/*
 * Requests deactivating a town decoration, throwing ArgumentException before any field is added
 * when the ID is absent from Models.con.townDecorations.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions
{
	public sealed class DeactivateTownDecoration : AbstractUserAction<DefaultResult>
	{
		public DeactivateTownDecoration(ActionButton button, int id) : base("deactivateTownDecoration", button)
		{
			if (!Models.con.townDecorations.ContainsKey(id)) throw new ArgumentException("id = " + id);
			AddField("id", id);
		}
	}
}
