/*
 * Visitor over the four profile kinds. Each profile's `Accept` calls `Visit(this)`, and the
 * compiler then picks the overload for that class's interface.
 */
namespace drataVio.models.profiles{
	public interface IProfileView{
		void Visit(IUserProfile profile);

		void Visit(INpcProfile profile);

		void Visit(IGroupProfile profile);

		void Visit(IAdminProfile profile);
	}
}
