/*
 * Names a group by tag and name; Fire passes this instance to each handler of the static On event,
 * if any.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class GroupJoinedEvent : IServerEvent
    {
        public string tag;
        public string name;
        /// <summary>
        /// Combines both fields as "[tag] name", e.g. "[ABC] Foo".
        /// </summary>
        public string groupText
        {
            get { return string.Format ("[{0}] {1}", tag, name); }
        }

        #region Static

        public delegate void OnGroupJoinedEventDelegate(GroupJoinedEvent e);

        public static event OnGroupJoinedEventDelegate On;

        #endregion

        #region API
        public void Fire()
        {
            if (On != null)
                On(this);
         }
        #endregion
    }
}
