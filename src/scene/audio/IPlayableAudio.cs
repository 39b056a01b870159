/*
 * Minimal contract for any audio object that can be played.
 */
namespace scene.audio {
	public interface IPlayableAudio {

		void Play();
	}
}
