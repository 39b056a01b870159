namespace drataVio.models.profiles{
	/// <summary>
	/// Each profile kind calls the overload matching its own type.
	/// </summary>
	public interface IProfileView{
		void Visit(IUserProfile profile);

		void Visit(INpcProfile profile);

		void Visit(IGroupProfile profile);

		void Visit(IAdminProfile profile);
	}
}
