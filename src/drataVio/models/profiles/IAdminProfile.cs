namespace drataVio.models.profiles {
	/// <summary>
	/// The game's staff as writer of messages and news; admin threads take no reply.
	/// </summary>
	public interface IAdminProfile : IProfile {
	}
}
