/*
 * Defines the server reply envelope: the base holds changed models, server events, a status and a
 * message, and Response<T> adds the typed action result.
 */
using UnityEngine;

using drataVio.models;
using drataVio.core.serverEvent;
using drataVio.models.types;

using drataVio.core.actions;


namespace drataVio.core {
	public abstract class Response {

		/// <summary>
		/// The values are powers of two, so several statuses can be combined in one field.
		/// </summary>
		[System.Flags]
		public enum StatusCode {
			OK = 1,
			ERROR = 2,
			ERROR_FEEDBACK = 4,
			ERROR_UPDATE = 8,
			ERROR_BLOCKED = 0x10
		}
			
		public Models models;
		public IServerEvent[] events;
		public StatusCode statusCode;
		public string msg;

		public sealed class Models {
			public User user;
			public Town town;
			public Map map;
			public Group group;
			public Wares wares;
			public All all;
			public Localization i18n;
			public Constants con;
		}
	}

	public sealed class Response<T> : Response where T : AResult {
		public T result;
	}
}
