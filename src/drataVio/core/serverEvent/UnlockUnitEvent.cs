/*
 * Names the unlocked unit type; Fire delivers this instance to every handler of the static On
 * event, and skips the call if none are attached.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class UnlockUnitEvent : IServerEvent
    {
        public string unitType;

        #region Static

        public delegate void OnUnlockUnitEventDelegate(UnlockUnitEvent e);

        public static event OnUnlockUnitEventDelegate On;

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
