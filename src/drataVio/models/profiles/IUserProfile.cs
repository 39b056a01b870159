/*
 * User profile that adds an ID, rank, group profile and group rank to IProfile.
 */
namespace drataVio.models.profiles {
	public interface IUserProfile : IProfile {
		int userID { get; set; }

		int rank { get; set; }

		IGroupProfile group { get; set; }

		int groupRank { get; set; }
	}
}
