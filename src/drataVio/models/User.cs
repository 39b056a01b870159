/*
 * Holds the signed-in player's account state as filled from server data, and presents that player
 * as a full user profile whose group, town and achievement values are worked out from the shared
 * `Models` data (`Models.group`, `Models.town`, `Models.con`). Nested types hold event counters,
 * friends, achievements and quests with their objectives. Quest helpers read `Models.user`, so
 * they assume this instance is the global user. Rank progress, tracked-quest lookup and
 * client-driven quest progress are worked out from the plain fields on each call.
 */
using drataVio.models.profiles;
using prefabs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.models
{
    public sealed class User : ChangeEventSource<User>, IUserProfileable
    {
        public const int MIN_USERNAME_LENGTH = 3;
        public const int MAX_USERNAME_LENGTH = 31;
        public const int MIN_EMAIL_LENGTH = 5;
        /// <summary>
        /// Evaluates to 63.
        /// </summary>
        public const int MAX_EMAIL_LENGTH = 3 * 21;

        public override Models.Types type { get { return Models.Types.user; } }

        public string name { get; set; }
        public string image { get; set; }

        /// <summary>
        /// Calls the `IUserProfile` overload of `IProfileView.Visit`, so renderers and selectors
        /// handle the signed-in player like any other user profile.
        /// </summary>
        public void Accept(IProfileView view) { view.Visit(this); }

        public int userID { get; set; }
        public int rank { get; set; }
        /// <summary>
        /// Comes from the global `Models.group` and is null whenever `hasGroup` is false.
        /// </summary>
        public IGroupProfile group { get { return hasGroup ? (IGroupProfile)Models.group : null; } set { throw new NotImplementedException(); } }
        /// <summary>
        /// Looks up this player's entry in `Models.group.members` by `userID`. Without a group it
        /// is 0.
        /// </summary>
        public int groupRank { get { return hasGroup ? Models.group.members[userID].groupRank : 0; } set { throw new NotImplementedException(); } }
        /// <summary>
        /// Keeps only achievements with a stage above 0, newest `dtDone` first, at most three. Null
        /// dates sort lowest, so they fall to the end of the descending order.
        /// </summary>
        public drataVio.models.types.Achievement[] latestAchievements { get { return achievements.Values.Where(x => x.stage > 0).OrderByDescending(x => x.dtDone).Take(3).Cast<drataVio.models.types.Achievement>().ToArray(); } set { throw new NotImplementedException(); } }
        public string friendStatus { get { return "none"; } set { throw new NotImplementedException(); } }
        public int iteration { get; set; }

        public int[] townDecorations
        { 
            // Returns only the keys whose inventory flag is true; for example `{4: true, 7:
            // false}` gives `[4]`.
            get
            { 
                return (
                    from e in this.townDecorationInventory
                    where e.Value
                    select e.Key
                ).ToArray()
                ;
            } 
            set
            { 
                throw new System.NotImplementedException(); 
            }
        }
        public string[] builtBuildings
        { 
            get
            { 
                // Read from the global `Models.town` rather than from a field here: names of
                // buildings whose level is above 0.
                return (from e in Models.town.buildings where e.Value.level > 0 select e.Key).ToArray();
            } 
            set
            { 
                throw new System.NotImplementedException(); 
            }
        }
        public Dictionary<string, DateTime> townVisits
        { 
            get
            { 
                // Each read returns a new, empty dictionary.
                return new Dictionary<string, DateTime>(0);
            } 
            set
            { 
                throw new System.NotImplementedException(); 
            }
        }

        public int groupID { get { return Models.group.groupID; } set { throw new NotImplementedException(); } }
        public string groupImage { get { return Models.group.image ?? string.Empty; } set { throw new NotImplementedException(); } }

        /// <summary>
        /// A group ID above 0 counts as membership; `group`, `groupRank` and
        /// `GroupHelpers.IsMyGroup` all depend on this check.
        /// </summary>
        public bool hasGroup { get { return Models.group.groupID > 0; } }

        public int rankPoints;
        public string email;
        public int coin;
        public bool hasEmail;
        public bool hasFacebook;
        public bool needsVerification;
        public int numUnreadMessages;
        public int numUnreadAchievements;
        public int numUnreadQuests;
        public int numUnreadNews;
        public int numUnreadBattles;

        public Friend[] friendList;
        /// <summary>
        /// The values feed `latestAchievements`, which keeps the reached stages ordered by
        /// completion time.
        /// </summary>
        public Dictionary<int, UserAchievement> achievements;

        public UserQuest[] quests;
        /// <summary>
        /// 0 means no quest is tracked (see `GetTrackedQuest`). `UserQuest.IsTracked` compares
        /// against this value.
        /// </summary>
        public int trackedQuestID;

        public Dictionary<string, bool> premiumItems;
        public Dictionary<string, DateTime> durationItems;
        public Dictionary<string, bool> skinItems;
        public Dictionary<string, int> boosterItems;

        public Dictionary<string, bool> settings;
        
        public List<string> tutorial;

        public Dictionary<int, bool> avatarItems;

        public int changeOpponentToken;

        public XmasEvent xmasEvent;

        public HalloweenEvent halloweenEvent;

        public sealed class XmasEvent
        {
            public int stars;
            public int starsNeeded;
        }
        
        public sealed class HalloweenEvent
        {
            public int bats;
            public int batsNeeded;
            public int pumpkins;
            public int pumpkinsNeeded;
            public int spiders;
            public int spidersNeeded;
        }

        public sealed class Friend : UserProfile
        {
            public bool online;
            public string status;
            public int iteration;
        }

        public sealed class UserAchievement : drataVio.models.types.Achievement
        {
            public int progress;
            public int offset;
            public int required;
            public DateTime? dtDone;
        }

        public sealed class UserQuest : drataVio.models.types.Quest
        {
            public DateTime? dtEnd;
            public bool isNew;
            public QuestObjective[] objectives;

            /// <summary>
            /// True only when every objective has reached its required amount.
            /// </summary>
            public bool completed { get { return objectives.All(x => x.completed); } }

            /// <summary>
            /// Compares with the global `Models.user`, not with the user that owns this quest.
            /// </summary>
            public bool IsTracked() { return questID == Models.user.trackedQuestID; }

            /// <summary>
            /// Completed objectives divided by all objectives; for example 2 of 4 gives 0.5. The
            /// cast to float comes before the division so the result is not truncated to 0.
            /// </summary>
            public float GetProgress() { return (float)objectives.Count(x => x.completed) / objectives.Length; }

            /// <summary>
            /// True if at least one objective of the given client type is still short of its
            /// required amount.
            /// </summary>
            public bool HasOpenClientObjective(QuestObjective.ClientObjective obj) { return objectives.Any(x => !x.completed && x.IsClientType(obj)); }

            public sealed class QuestObjective
            {
                public int objectiveID;
                public string clientType;
                public float progress;
                public int required;

                /// <summary>
                /// A fractional progress counts only once it reaches the whole `required` value;
                /// for example 2.5 of 3 is not complete.
                /// </summary>
                public bool completed { get { return progress >= required; } }
                /// <summary>
                /// Both numbers are formatted with "N0", so a progress of 2.6 shows as 3.
                /// </summary>
                public string description { get { return Models.i18n.Get("questObjective." + objectiveID, "required", required.ToString("N0"), "progress", progress.ToString("N0")); } }

                /// <summary>
                /// Matches on the objective's name string only.
                /// </summary>
                public bool IsClientType(ClientObjective obj) { return this.clientType == obj.name; }

                public class ClientObjective
                {
                    public string name { get; private set; }
                    /// <summary>
                    /// The name has a private setter, so only this class can create named
                    /// objectives.
                    /// </summary>
                    public static ClientObjective TEXAS = new ClientObjective { name = "texas" };
                }
            }
        }

        //////////////////////////////////////////////////////////////////

        public string currentSkin { get { foreach (var item in this.skinItems) { if (item.Value) { return item.Key; } } return "default"; } }

        public int rankProgress
        {
            get
            {
                // Each entry of `ranks` is read as the point total needed to leave that rank
                // index.
                var ranksNeeded = Models.con.ranks;

                // A rank at or past the end of the table counts as full progress.
                if ((this.rank) >= ranksNeeded.Length)
                    return 100;

                // Example: ranks `[100, 300]`, rank 1, 200 points gives prev 100, next 300, total
                // 200, progress 100, so the result is 50.
                double prevRank = (this.rank == 0) ? 0 : ranksNeeded[(this.rank) - 1];
                double nextRank = ranksNeeded[this.rank];

                double total = nextRank - prevRank;
                // `Math.Min` caps the result at 100 when the points already exceed the next
                // threshold.
                double progress = Math.Min(rankPoints - prevRank, total);
                return (int)(progress / total * 100);
            }
        }

        //////////////////////////////////////////////////////////////////

        public int GetOpenFriendRequests()
        {
            // Counts only friends whose status is exactly "pending".
            return this.friendList.Sum(f => (f.status == "pending") ? 1 : 0);
        }

        public UserQuest GetTrackedQuest()
        {
            // When both checks pass, `trackedQuestID` must match a quest, because `First` throws
            // if none matches.
            if (this.quests.Length == 0 || this.trackedQuestID == 0)
                return null;

            return this.quests.First(x => x.questID == this.trackedQuestID);
        }

        public int GetCompletedQuestsCount()
        {
            return this.quests.Count(x => x.completed);
        }

        public void HandleClientQuestProgress(UserQuest.QuestObjective.ClientObjective obj)
        {
            // An `AddQuestProgress` action runs once for each quest with an open objective of this
            // type, so two matching quests trigger two runs.
            foreach (var q in quests)
            {
                if (q.HasOpenClientObjective(obj))
                {
                    new core.actions.AddQuestProgress(obj).Run();
                }
            }
        }

        ///////////////////////////////////////

        public bool CanJoinGroup() { return Models.town.buildings["telegraph"].level > 0; }
        /// <summary>
        /// Uses the same test as `CanJoinGroup`: a telegraph above level 0.
        /// </summary>
        public bool CanCreateGroup() { return Models.town.buildings["telegraph"].level > 0; }

        /////////////////////////////////////////////

        public Dictionary<int, bool> townDecorationInventory;
        
        //////////////////////////////////

        public bool hasPlayAccount;

        public bool bannedFromChat;
        
        //////////////////////////////////

        public int challengeLevel;
        public int challengeRank;
        public int challengeRankPoints;
        
        //////////////////////////////////
        
        public string currency;
    }
}
