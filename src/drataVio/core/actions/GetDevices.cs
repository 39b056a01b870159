/*
 * Lists the user's devices via GET; each entry has a name, a model, a Unity RuntimePlatform and
 * the token that DeleteDevice sends.
 */
using UnityEngine;

namespace drataVio.core.actions
{
	public sealed class GetDevices : AbstractAction<GetDevices.Result>
	{
		public sealed class UserDevice
		{
			public string name;
			public string model;
			public RuntimePlatform platformID;
			public string token;
		}

		public sealed class Result : AResult
		{
			public UserDevice[] devices;
		}

		public GetDevices() : base("getDevices", HttpMethod.Get) { }
	}
}
