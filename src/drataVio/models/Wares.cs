/*
 * Stores current and maximum ware counts per building name and per decoration ID. Each
 * deserialization stamps the instance with a new version number.
 */
using System.Collections.Generic;

namespace drataVio.models
{
    public sealed class Wares : ChangeEventSource<Wares>
    {
        public override Models.Types type { get { return Models.Types.wares; } }

        public Dictionary<string, BuildingWares> buildings;
        public Dictionary<int, DecorationWares> decorations;

        public class BuildingWares
        {
            public int wares;
            public int maxWares;
        }
        public class DecorationWares
        {
            public int wares;
            public int maxWares;
        }

        //////////////////////////////////////////////////////////////////

        private static int _versionCounter;

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            // Each deserialized instance gets the next higher value; the second load gets 2. This
            // lets a newer load be told apart from an older one.
            this.version = ++_versionCounter;
        }
    }
}
