/*
 * Identifies an achievement and the stage it has reached. Its constants are looked up from
 * `Models.con` by `acvID`.
 */
using drataVio.models.profiles;

namespace drataVio.models.types
{
	public class Achievement
	{
        public int acvID;
        public int stage;
		
		public Constants.Achievement GetCon()
		{
			return Models.con.achievements[this.acvID];
		}

        /// <summary>
        /// Static form of `GetCon` for when only an ID is at hand.
        /// </summary>
        public static Constants.Achievement GetAcvCon(int acvID)
        { return Models.con.achievements[acvID]; }
	}
}
