/*
 * Searches groups by name with a GET request that takes an offset, and returns each match as a
 * group profile extended with a required integer score.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SearchGroup : AbstractUserAction<SearchGroup.Result> {
        public SearchGroup(ActionButton button, string searchTerm, int offset = 0) :
            base("searchGroups", button, HttpMethod.Get, ADDITIONAL_MAPPINGS) {

            AddField("name", searchTerm);
            AddField("offset", offset);
        }

        public class GroupScoreProfile : GroupProfile {
            [JsonProperty(Required = Required.Always)]
            public int score;
        }

        /// <summary>
        /// Pairs the key groupScore with GroupScoreProfile and is passed to the base constructor;
        /// being static, it is initialised before any instance is built, even though it is declared
        /// below the constructor.
        /// </summary>
        private static readonly Dictionary<string,Type> ADDITIONAL_MAPPINGS = new Dictionary<string, Type> {
            {"groupScore", typeof(GroupScoreProfile)}
        };

        public class Result : AResult {
            [JsonProperty(Required = Required.Always)]
            public GroupScoreProfile[] groups;
        }
    }
}
