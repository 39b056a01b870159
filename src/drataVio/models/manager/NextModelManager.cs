/*
 * Keeps the completed-unit count of the next battle-unit entry in the town up to date on a timer.
 * `Init` creates one instance that listens for town changes. When no timer is running, the next
 * "unitBattle" entry starts a `UnitCompleter`. The completer recomputes completion on each tick,
 * fires a town change when the count moves, and stops once all units are done.
 */
using drataVio.core;
using UnityEngine;

namespace drataVio.models.manager
{
    // Instantiate once instead of checking on each model change for completed entries
    public sealed class NextModelManager
    {
        private static NextModelManager _instance;

        private readonly UnitCompleter _battleUnitCompleter = new UnitCompleter();

        private NextModelManager()
        {
            Town.Changed += OnTownChanged;
        }

        public static void Init()
        {
            // A second call only logs a warning, so `Town.Changed` is never subscribed twice.
            if (_instance != null)
            {
                Debug.LogWarning("NextModelManager::Init() already called");
                return;
            }

            _instance = new NextModelManager();
        }

        private void OnTownChanged()
        {
            // Restart timer if empty or completed only
            if (_battleUnitCompleter.IsRunning())
                return;

            // `GetNext` may return null when no unit batch is queued. In that case no timer
            // starts.
            var model = Models.town.GetNext("unitBattle");
            if (model == null)
                return;

            _battleUnitCompleter.Start(model);
        }

        public static void UpdateCompleted(Town.NextEntry model)
        {
            // Elapsed seconds come from server time minus the entry's start.
            UpdateCompleted(model, (App.ServerNow - model.dtStart).TotalSeconds);
        }

        private static void UpdateCompleted(Town.NextEntry model, double passed)
        {
            var total = (model.dtEnd - model.dtStart).TotalSeconds;
            // Completion is spread linearly over the duration and truncated. For example, 10 units
            // over 100 s after 35 s gives 3, and at or past 100 s it gives 10.
            model.completed = (passed >= total) ? (model.num) : (int)(model.num * passed / total);
        }

        private sealed class UnitCompleter
        {
            private int _nextID;
            private TimerController.UpTimer _unitTimer;

            public void Start(Town.NextEntry model) 
            {
                _nextID = model.nextID;
                // The up-timer counts from `dtStart`. Its callback receives the elapsed value,
                // which `UpdateCompleted` treats as seconds.
                _unitTimer = TimerController.RegisterUpTimer(model.dtStart, OnUnitComplete);
            }
            
            private void Stop()
            {
                // Resetting the ID makes `IsRunning` false, so the next town change may start
                // another entry.
                _nextID = 0; // can't restart without new arguments anyway
                TimerController.DeregisterTimer(_unitTimer);
            }
            
            public bool IsRunning() { return _nextID > 0; }
            
            private void OnUnitComplete(double passed)
            {
                Town.NextEntry model;
                // The entry can disappear from `Models.town.next`. The timer then stops instead of
                // updating a stale model.
                if (!Models.town.next.TryGetValue(_nextID, out model))
                {
                    Stop();
                    return;
                }
                
                var prevCompleted = model.completed;
                
                UpdateCompleted(model, passed);

                // A change is fired only when the truncated count actually changes, not on every
                // tick.
                if (model.completed != prevCompleted)
                {
                    Models.MaybeFire(Town.MaybeFire());
                }

                // `Stop` runs after the change is fired, so the completer still reports running at
                // that point.
                if (model.completed == model.num)
                    Stop();
            }
        }
    }
}
