/*
 * Builds a per-kind profile renderer through chained calls that each replace one handler and
 * return the same instance. `Render` calls the profile's `Accept`, which calls back the matching
 * `Visit`, which runs the stored handler. Kinds with no handler keep the default, which throws.
 */
using System;

namespace drataVio.models.profiles
{
    public sealed class ProfileRenderer : IProfileView
    {
        public delegate void UserProfileRenderer(IUserProfile profile);
        public delegate void NpcProfileRenderer(INpcProfile profile);
        public delegate void GroupProfileRenderer(IGroupProfile profile);
        public delegate void AdminProfileRenderer(IAdminProfile profile);

        //////////////////////////////////////////////////////////////////

        private UserProfileRenderer _userRenderer = NotImplementedRenderer;
        private NpcProfileRenderer _npcRenderer = NotImplementedRenderer;
        private GroupProfileRenderer _groupRenderer = NotImplementedRenderer;
        private AdminProfileRenderer _adminRenderer = NotImplementedRenderer;
        
        /// <summary>
        /// One method taking `IProfile` fits all four delegate types, because a method can bind to
        /// a delegate whose parameter is a more specific type that converts to its own.
        /// </summary>
        private static void NotImplementedRenderer(IProfile profile) { throw new NotImplementedException(); }
        
        //////////////////////////////////////////////////////////////////
        
        public ProfileRenderer User(UserProfileRenderer renderer) { _userRenderer = renderer; return this; }
        public ProfileRenderer Npc(NpcProfileRenderer renderer) { _npcRenderer = renderer; return this; }
        public ProfileRenderer Group(GroupProfileRenderer renderer) { _groupRenderer = renderer; return this; }
        public ProfileRenderer Admin(AdminProfileRenderer renderer) { _adminRenderer = renderer; return this; }

        //////////////////////////////////////////////////////////////////

        public void Render(IProfile profile) { profile.Accept(this); }
        /// <summary>
        /// Each `Visit` only forwards to the handler registered for that kind.
        /// </summary>
        public void Visit(IUserProfile profile) { _userRenderer(profile); }
        public void Visit(INpcProfile profile) { _npcRenderer(profile); }
        public void Visit(IGroupProfile profile) { _groupRenderer(profile); }
        public void Visit(IAdminProfile profile) { _adminRenderer(profile); }
    }
}
