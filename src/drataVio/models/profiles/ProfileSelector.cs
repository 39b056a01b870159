/*
 * Maps a profile to a value of type `T` by its kind. Chained calls register one selector per kind.
 * `Select` dispatches through the profile's `Accept`, and the matching `Visit` stores the
 * selector's result in a field that `Select` then returns. A kind with no selector throws.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.profiles
{
    public sealed class ProfileSelector<T> : drataVio.models.profiles.IProfileView
    {
        public delegate T UserProfileSelector(IUserProfile profile);
        public delegate T NpcProfileSelector(INpcProfile profile);
        public delegate T GroupProfileSelector(IGroupProfile profile);
        public delegate T AdminProfileSelector(IAdminProfile profile);

        //////////////////////////////////////////////////////////////////

        private UserProfileSelector _userSelector = NotImplementedSelector;
        private NpcProfileSelector _npcSelector = NotImplementedSelector;
        private GroupProfileSelector _groupSelector = NotImplementedSelector;
        private AdminProfileSelector _adminSelector = NotImplementedSelector;
        
        /// <summary>
        /// Default for every kind. Selecting a kind that was never registered throws
        /// `NotImplementedException`.
        /// </summary>
        private static T NotImplementedSelector(IProfile profile) { throw new NotImplementedException(); }

        //////////////////////////////////////////////////////////////////
        
        public ProfileSelector<T> User(UserProfileSelector selector) { _userSelector = selector; return this; }
        public ProfileSelector<T> Npc(NpcProfileSelector selector) { _npcSelector = selector; return this; }
        public ProfileSelector<T> Group(GroupProfileSelector selector) { _groupSelector = selector; return this; }
        public ProfileSelector<T> Admin(AdminProfileSelector selector) { _adminSelector = selector; return this; }

        //////////////////////////////////////////////////////////////////

        private T _selected;
        /// <summary>
        /// Works only because `Accept` calls `Visit` synchronously before the return reads
        /// `_selected`. The field keeps the last result after the call.
        /// </summary>
        public T Select(IProfile profile) { profile.Accept(this); return _selected; }
        public void Visit(IUserProfile profile) { _selected = _userSelector(profile); }
        public void Visit(INpcProfile profile) { _selected = _npcSelector(profile); }
        public void Visit(IGroupProfile profile) { _selected = _groupSelector(profile); }
        public void Visit(IAdminProfile profile) { _selected = _adminSelector(profile); }
    }
}
