/*
 * Extension helpers for group profiles check membership, boss and edit rights against the global
 * `Models.user` and `Models.group`. They also build the "[tag] name" label and open a group's
 * page. The signed-in player's own group opens directly; any other group is fetched first. The
 * `prefabs` namespace adds `GroupProfileModel`, which adds members, texts and war counts to the
 * basic group profile.
 */
using drataVio.core.actions;
using prefabs;
using System.Linq;

namespace drataVio.models.profiles
{
    public static class GroupHelpers
    {
        public static bool IsMyGroup(this IGroupProfile group)
        {
            return Models.user.hasGroup && group.groupID == Models.group.groupID;
        }

        public static bool IsBoss(this IGroupProfile group)
        {
            // The boss is read from the global group's members, so this is only true for the
            // player's own group.
            return (IsMyGroup(group) && Models.group.GetBossID() == Models.user.userID);
        }

        public static string GroupText(this IGroupProfile group)
        {
            // Example: tag "ABC" and name "Riders" give "[ABC] Riders"; an empty or null tag gives
            // just "Riders".
            return string.IsNullOrEmpty(group.tag) ? group.name : "[" + group.tag + "] " + group.name;
        }
        
        public static void DisplayProfile(this IGroupProfile group)
        {
            DisplayProfile(group.groupID);
        }
        
        public static bool CanEditGroup(this IGroupProfile group)
        {
            if (!group.IsMyGroup())
                return false;

            Group.Member myMember;
            // False when the player is missing from the member list. Otherwise true if the player
            // is either boss or vice.
            return Models.group.members.TryGetValue(Models.user.userID, out myMember) &&
                   (myMember.boss || myMember.vice);
        }
        
        /// <summary>
        /// Assumes some member has `boss` set, because `First` throws when none does.
        /// </summary>
        public static int GetBossID(this IGroupProfileable group) { return group.members.Values.First(v => v.boss).userID; }

        public static void DisplayProfile(int groupID)
        {
            // IDs of 0 or below are ignored.
            if (groupID <= 0) return;
            
            // The player's own group opens from local data without a request.
            if (Models.user.hasGroup && Models.group.groupID == groupID)
            {
                Fullscreen.Show("group");
                return;
            }
            else
            {
                // Other groups are loaded with a `GetGroup` action, and the page opens from its
                // callback.
                new GetGroup(groupID).Run(result => 
                {
                    Fullscreen.Show<GroupPagesController>("group", p => p.ShowGroup(result.group));
                });
            }
        }
    }
}

namespace prefabs
{
    /// <summary>
    /// Implements `IGroupProfileable`, whose `members` dictionary `GetBossID` searches.
    /// </summary>
    public class GroupProfileModel : drataVio.models.profiles.GroupProfile, drataVio.models.profiles.IGroupProfileable
    {
        public int rankPoints { get; set; }
        public System.Collections.Generic.Dictionary<int, drataVio.models.Group.Member> members { get; set; }
        
        public string profileText { get; set; }
        public string motd { get; set; }
        
        public bool applying { get; set; }
        public bool searching { get; set; }

        public drataVio.models.types.Achievement[] achievements { get; set; }
        
        public int groupWarsTotal { get; set; }
        public int groupWarsWon { get; set; }
    }
}
