using System.Collections.Generic;

namespace drataVio.core.serverEvent
{
	public static class ServerEventStore
	{

        /// <summary>
        /// Each batch stays its own array, and batches fire in the order they were added.
        /// </summary>
        private static readonly List<IServerEvent[]> eventsList = new List<IServerEvent[]>();

        /// <summary>
		/// Adds events to a static queue, to be fired later by Fire()
        /// </summary>
		public static void AddEvents(IServerEvent[] events)
		{
            eventsList.Add(events);    
		}

        /// <summary>
        /// Fires all queued events and clears the queue
        /// </summary>
        public static void Fire()
        {
            // Handlers must not call AddEvents while this loop runs, since changing the list
            // mid-loop throws. If any event throws, Clear is skipped and the whole queue stays.
            foreach(IServerEvent[] events in eventsList)
            {
                foreach (IServerEvent e in events)
                    e.Fire();
            }
               
            eventsList.Clear();
        }
    }
}
