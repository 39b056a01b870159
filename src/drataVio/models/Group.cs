/*
 * Models the player's group as the Group change source, which also serves as a group profile that
 * hands itself to profile views through Accept. Permissions are a bit-flag Rights value checked by
 * HasUserRight, and that check gates group war registration. The nested types describe members
 * with boss and vice flags taken from their rank, applicants, a pending war registration, and a
 * running group war whose sectors look up live battles in the shared map model.
 */
using System.Collections.Generic;

namespace drataVio.models {
    public class Group : ChangeEventSource<Group>, drataVio.models.profiles.IGroupProfileable, drataVio.models.profiles.IGroupProfile, drataVio.models.profiles.IProfile {
        public const int MAX_MEMBERS = 20;
        public const int MIN_NAME_LENGTH = 3;
        public const int MAX_NAME_LENGTH = 31;
        public const int MIN_TAG_LENGTH = 2;
        public const int MAX_TAG_LENGTH = 4;
        public int level;
        public int numUnreadMessages;
        public Group.Applicant[] applicants;
        public int numUnreadApplications;
        public Group.GroupWarRegistration groupWarRegistration;
        public Group.GroupWar groupWar;
        public Group.Rights userRights;
        public override Models.Types type {
            get {
                return Models.Types.group;
            }
        }
        public string name {
            get;
            set;
        }
        public string image {
            get;
            set;
        }
        /// <summary>
        /// Double dispatch: this call lets the view pick its Visit overload for Group.
        /// </summary>
        public void Accept(drataVio.models.profiles.IProfileView view) {
            view.Visit(this);
        }
        public int groupID {
            get;
            set;
        }
        public string tag {
            get;
            set;
        }
        public string bossName {
            get;
            set;
        }
        public int numMembers {
            get;
            set;
        }
        public int rankPoints {
            get;
            set;
        }
        public Dictionary<int, Group.Member> members {
            get;
            set;
        }
        public string profileText {
            get;
            set;
        }
        public string motd {
            get;
            set;
        }
        public bool applying {
            get;
            set;
        }
        public bool searching {
            get;
            set;
        }
        public drataVio.models.types.Achievement[] achievements {
            get;
            set;
        }
        public int groupWarsTotal {
            get;
            set;
        }
        public int groupWarsWon {
            get;
            set;
        }
        /// <summary>
        /// Every bit of right must be set. With userRights = QUEUE_WAR | EDIT_GROUP (6), QUEUE_WAR
        /// (2) passes, WRITE_MAIL | QUEUE_WAR (3) fails, and NONE always passes.
        /// </summary>
        public bool HasUserRight(Group.Rights right) {
            return (userRights & right) == right;
        }
        /// <summary>
        /// Needs at least GroupWar.MIN_MEMBERS (3) members plus the QUEUE_WAR right, while
        /// unregistering needs only the right.
        /// </summary>
        public bool CanRegisterForGroupWar() {
            return numMembers >= Group.GroupWar.MIN_MEMBERS && HasUserRight(Group.Rights.QUEUE_WAR);
        }
        public bool CanUnregisterFromGroupWar() {
            return HasUserRight(Group.Rights.QUEUE_WAR);
        }
        public class MemberStats {
            public System.DateTime? lastOnline;
            public int numWars;
            public int numSectors;
            public int numBest;
            public int numDangerous;
            public int numActive;
            public int offensiveUnits;
            public int defensiveUnits;
        }
        public class Member : drataVio.models.profiles.UserProfile {
            public bool online;
            public bool applicant;
            public System.DateTime? dtJoin;
            public Group.MemberStats stats;
            /// <summary>
            /// Taken from the inherited groupRank: 1 is the boss and 2 the vice; any other rank is
            /// neither.
            /// </summary>
            public bool boss {
                get {
                    return groupRank == 1;
                }
            }
            public bool vice {
                get {
                    return groupRank == 2;
                }
            }
        }
        public sealed class Applicant : drataVio.models.profiles.UserProfile {
            public string message;
        }
        public class GroupWarRegistration {
            public drataVio.models.profiles.IUserProfile member;
            public System.DateTime dt;
        }
        public class GroupWar {
            public const int MIN_MEMBERS = 3;
            public int warID;
            public System.DateTime dtStart;
            public drataVio.models.profiles.IGroupProfile opponent;
            public int points;
            public int opponentPoints;
            public Group.GroupWar.Sector[] sectors;
            /// <summary>
            /// Computed, not stored: the start time plus groupWarMaxDuration seconds from the
            /// shared Constants instance. It therefore depends on constants being loaded and
            /// follows them when they are replaced.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public System.DateTime dtEnd {
                get {
                    return dtStart + System.TimeSpan.FromSeconds(Models.con.game.groupWarMaxDuration);
                }
            }
            public class Sector {
                public int sectorID;
                public drataVio.models.profiles.IProfile owner;
                public string skin;
                public int points;
                public Dictionary<string, int> units;
                public Dictionary<string, int> positions;
                public System.DateTime? dtBattleEnd;
                public System.DateTime dtConquer;
                /// <summary>
                /// All three must hold: an end time is set, it is still later than server time, and
                /// the map model has a battle under this sector ID. A battle whose end has passed
                /// counts as inactive even while the map still lists it.
                /// </summary>
                public bool IsBattleActive() {
                    return dtBattleEnd.HasValue && dtBattleEnd.Value > App.ServerNow && Models.map.activeBattles.ContainsKey(sectorID);
                }
                /// <summary>
                /// Returns null instead of throwing when no battle is active.
                /// </summary>
                public Map.ActiveBattle GetActiveBattle() {
                    if (!IsBattleActive()) {
                        return null;
                    }
                    return Models.map.activeBattles[sectorID];
                }
            }
        }
        /// <summary>
        /// Values combine bitwise; with DELETE_GROUP at 16, all five rights together make 31.
        /// </summary>
        [System.Flags]
        public enum Rights {
            NONE = 0,
            WRITE_MAIL = 1,
            QUEUE_WAR = 2,
            EDIT_GROUP = 4,
            EDIT_MEMBER = 8,
            DELETE_GROUP = 16,
        }
    }
}
