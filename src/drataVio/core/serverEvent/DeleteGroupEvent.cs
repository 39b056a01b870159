/*
 * Identifies a group by tag and name; Fire hands this instance to the static On event's handlers,
 * if any.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class DeleteGroupEvent : IServerEvent
    {
        public string tag;
        public string name;

        /// <summary>
        /// Builds "[tag] name", e.g. tag ABC and name Foo give "[ABC] Foo".
        /// </summary>
        public string groupText
        {
            get { return string.Format ("[{0}] {1}", tag, name); }
        }

        #region Static

        public delegate void OnDeleteGroupEventDelegate(DeleteGroupEvent e);

        public static event OnDeleteGroupEventDelegate On;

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
