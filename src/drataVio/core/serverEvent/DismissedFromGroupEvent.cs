/*
 * Carries the tag and name of a group and, on Fire, passes itself to every handler of the static
 * On event; with none attached nothing happens.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class DismissedFromGroupEvent : IServerEvent
    {
        public string tag;
        public string name;

        /// <summary>
        /// Yields "[tag] name", e.g. "[ABC] Foo".
        /// </summary>
        public string groupText
        {
            get { return string.Format ("[{0}] {1}", tag, name); }
        }

        #region Static

        public delegate void OnDismissedFromGroupEventDelegate(DismissedFromGroupEvent e);

        public static event OnDismissedFromGroupEventDelegate On;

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
