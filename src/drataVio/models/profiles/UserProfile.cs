/*
 * Plain, settable user profile; `Accept` dispatches to the `IUserProfile` visit.
 */
namespace drataVio.models.profiles{
	public class UserProfile : IUserProfile{
        public string name { get; set; }
        public string image { get; set; }
		
		public void Accept(IProfileView view) {
            view.Visit(this);
		}

		public int userID { get; set; }

		public int rank { get; set; }

		public IGroupProfile group { get; set; }

		public int groupRank { get; set; }
	}
}
