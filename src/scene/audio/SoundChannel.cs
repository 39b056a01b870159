/*
 * Three sound channels, with AMBIENCE as the zero value.
 */
namespace scene.audio {
	public enum SoundChannel {
		AMBIENCE, SFX, MUSIC
	}
}
