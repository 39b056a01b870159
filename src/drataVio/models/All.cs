/*
 * Holds app-wide model data (the current happening, trade prices and group-war schedule) as a
 * change-event source of type all, and formats trade prices per resource.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models
{
    public sealed class All : ChangeEventSource<All>
    {
        public Happening happening;
        public Dictionary<string, double> tradePrices;
        public DateTime? nextGroupWar;
        public GroupWarSchedule groupWarSchedule;

        public override Models.Types type
        {
            get { return Models.Types.all; }
        }

        public string FormatTradePrice(string resource)
        {
            // Decimal places depend on the resource: cattle 0, gold and wood 1, fur 2, so 3.456
            // fur prints as 3.46. Any other name throws, and a listed name missing from
            // tradePrices throws on lookup.
            switch (resource)
            {
                case "cattle":
                    return tradePrices["cattle"].ToString("N0");
                case "gold":
                    return tradePrices["gold"].ToString("N1");
                case "fur":
                    return tradePrices["fur"].ToString("N2");
                case "wood":
                    return tradePrices["wood"].ToString("N1");
                default:
                    throw new ArgumentException("resource = " + resource);
            }
        }

        public sealed class Happening
        {
            public int id;
            public string type;
            public string status;
            public DateTime dtEnd;
            
            /// <summary>
            /// Status is matched by exact string, so any other value makes all three checks false.
            /// </summary>
            public bool IsActive()
            {
                return status == "active";
            }

            public bool IsWarmup()
            {
                return status == "warmup";
            }

            public bool IsCooldown()
            {
                return status == "cooldown";
            }
        }

        public sealed class GroupWarSchedule {
            public DateTime dt;
            public bool soon;
        }
    }
}
