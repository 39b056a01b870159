/*
 * Hands a nested BattleStart record, a battle ID plus an end time, to handlers of the static On
 * event when Fire runs; without handlers Fire does nothing.
 */
using drataVio.models;
using System;

namespace drataVio.core.serverEvent
{
    public class BattleStartEvent : IServerEvent
    {
       public BattleStart battleStart;

        #region Static

        public delegate void OnBattleStartEventDelegate(BattleStartEvent e);

        public static event OnBattleStartEventDelegate On;

        #endregion

        #region API
        public void Fire()
        {
            if (On != null)
                On(this);
        }
        #endregion

        public class BattleStart
        {
            public int battleID;
            public DateTime dtEnd;
        }

    }

}
