/*
 * Extension helpers for user profiles: compare against the signed-in player, get rank icon and
 * text, and label a user's group. They also open a profile page, using local data when a full
 * profile is already at hand and a `GetUser` request otherwise.
 */
using drataVio.core.actions;
using prefabs;
using UnityEngine;
using prefabs.profile;

namespace drataVio.models.profiles
{
    public static class UserHelpers
    {
        public static bool IsMyUser(this IUserProfile user)
        {
            return user.userID == Models.user.userID;
        }

        public static Sprite RankIcon(this IUserProfile user)
        {
            return Models.con.GetRankSprite(user.rank);
        }

        public static string RankText(this IUserProfile user)
        {
            // Key is built from the rank number; for example rank 4 looks up "rank_4".
            return Models.i18n.Get("rank_" + user.rank);
        }

        public static string GroupText(this IUserProfile user)
        {
            // Users without a group show the localized "profile.noGroup" text. Otherwise the
            // group's "[tag] name" label is used.
            return user.group == null ? Models.i18n.Get("profile.noGroup") : user.group.GroupText();
        }

        public static void DisplayProfile(this IUserProfile user)
        {
            // Profiles that already carry the full details, such as `Models.user`, open directly.
            // Any other profile is reloaded by ID.
            var userable = user as IUserProfileable;
            if (userable != null)
                ShowProfileWindow(userable);
            else
                DisplayProfile(user.userID);
        }
        
        public static void DisplayProfile(int userID)
        {
            // IDs of 0 or below are ignored.
            if (userID <= 0) return;
            
            // The signed-in player's own ID uses the live `Models.user` without a request.
            if (Models.user.userID == userID)
            {
                ShowProfileWindow(Models.user);
                return;
            }

            new GetUser(userID).Run(result => {
                ShowProfileWindow(result.user);
            });
        }

        public static void ShowProfileWindow(IUserProfileable user)
        {
            Fullscreen.Show<ProfilePagesController>("profile", p => p.ShowProfile(user));
        }
    }
}
