// Stands in for the GameAnalytics SDK's GameAnalytics class, plainly: it sends nothing and records
// every call in Events, in order. Flow types are the game's own GA* enums, taken as System.Enum.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public sealed class Event
        {
            public string name;
            public object[] args;

            public override string ToString() { return name + "(" + string.Join(", ", args) + ")"; }
        }

        public static readonly List<Event> Events = new List<Event>();

        private static void Record(string name, params object[] args) { Events.Add(new Event { name = name, args = args }); }

        public static void SetCustomId(string customId) { Record("SetCustomId", customId); }

        public static void NewDesignEvent(string eventName) { Record("NewDesignEvent", eventName); }

        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("NewResourceEvent", flowType, currency, amount, itemType, itemId);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("NewBusinessEvent", currency, amount, itemType, itemId, cartType);
        }
    }
}
