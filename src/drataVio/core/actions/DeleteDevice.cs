/*
 * Deletes a registered device, sending only the token of a device listed by GetDevices.
 */
namespace drataVio.core.actions
{
	public sealed class DeleteDevice : AbstractUserAction<DefaultResult>
	{
		public DeleteDevice(ActionButton button, GetDevices.UserDevice device) : base("deleteDevice", button)
		{
			AddField("deviceToken", device.token);
		}
	}
}
