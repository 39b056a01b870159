/*
 * Names an ambient loop. Play hands it to SoundController, which stops the current ambient source
 * and starts the AudioSource whose GameObject name equals this name.
 */
namespace scene.audio {

    using UnityEngine;
	using UnityEngine.Audio;

    public class AmbientSound : IPlayableAudio {

        #region Ambient Sound Names

        public static readonly AmbientSound DEFAULT = new AmbientSound("default");

        #endregion

        public readonly string name;
        public AmbientSound(string name) {
            this.name = name;
        }

        public void Play() {
            SoundController.PlayAmbient(this);
        }
    }
}
