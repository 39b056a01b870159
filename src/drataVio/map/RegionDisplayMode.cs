/*
 * Seven display modes for a map region, with DEFAULT as the zero value.
 */
namespace drataVio.map {
	public enum RegionDisplayMode {
		DEFAULT,
		CONQUERED,
		CONQUERED_OUTPOST,
		OUTPOST,
		CURRENT,
		GROUP,
		OPPONENT
	}
}
