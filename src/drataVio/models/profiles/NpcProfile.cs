/*
 * NPC profile: the faction given at construction picks its localized name, and the image is fixed.
 */
using System;

namespace drataVio.models.profiles{
	public class NpcProfile : INpcProfile{
		public NpcProfile(string faction) {
            this.faction = faction;
		}
		public void Accept(IProfileView view) {
            view.Visit(this);
		}

        public virtual string name { get { 
            switch (faction) 
            {
            case "wildBunchGang":
                return Models.i18n.Get("npc");
            case "scarecrow":
                return Models.i18n.Get("HalloweenEvent.bossSector.bossName");
            default:
                // Any other faction throws when `name` is read, not when the profile is
                // constructed.
                throw new System.NotImplementedException("faction '" + faction + "' doesn't exist");
            }
        } set { } }

        public string image { get { return "1.1.1"; } set { } }
        public string faction { get; set; }
	}
}
