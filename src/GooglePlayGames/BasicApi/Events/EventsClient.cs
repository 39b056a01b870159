namespace GooglePlayGames.BasicApi.Events
{
    using System.Collections.Generic;

    /// <summary>
    /// Visibility of the event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event should be hidden from normal players (but who have
        /// discovered the secret way of finding it).
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// This event should be shown to normal players.
        /// </summary>
        Revealed = 2,
    }

    /// <summary>
    /// Events API
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all the events for the player and invoke
        /// the callback passing in a list of events and
        /// a ResponseStatus.
        /// </summary>
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// The DataSource argument picks the cached or network read. The result comes with a
        /// ResponseStatus through the callback.
        /// </summary>
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// The step count is unsigned, so a negative increment cannot be passed.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
