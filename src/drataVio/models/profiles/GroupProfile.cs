/*
 * Plain group profile; `Accept` dispatches to the `IGroupProfile` visit.
 */
namespace drataVio.models.profiles
{
    public class GroupProfile : IGroupProfile
    {
        public string name { get; set; }
        public string image { get; set; }

        public void Accept(IProfileView view) { view.Visit(this); }

        public int groupID { get; set; }
        public string tag { get; set; }
        public string bossName { get; set; }
        public int numMembers { get; set; }
    }
}
