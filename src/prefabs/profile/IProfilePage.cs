/*
 * Profile page contract with separate refresh calls for user data and group data.
 */
namespace prefabs.profile {
	public interface IProfilePage {

		void RefreshUser();
		void RefreshGroup();
	}
}
