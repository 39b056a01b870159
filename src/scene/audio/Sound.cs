/*
 * Names a one-shot sound effect and holds the fixed set used across the UI. Play passes it to
 * SoundController, which looks the name up among the sound AudioSources and plays that source. The
 * name must match an AudioSource GameObject name or the dictionary lookup throws.
 */
namespace scene.audio {
	using UnityEngine;

    public class Sound: IPlayableAudio {

        #region Sound Names

        public static readonly Sound BUTTON = new Sound("buttonClick");
        public static readonly Sound WINDOW_OPEN = new Sound("windowOpen");
        public static readonly Sound WINDOW_CLOSE = new Sound("windowClose");
        public static readonly Sound TRANSFER_WARES = new Sound("transferWares");
        public static readonly Sound COINS_SPENT = new Sound("coinsSpent");
        public static readonly Sound NEW_MESSAGE = new Sound("newMessage");
        public static readonly Sound FEEDBACK = new Sound("feedback");
        public static readonly Sound VICTORY = new Sound("victory");
        public static readonly Sound DEFEAT = new Sound("defeat");
        public static readonly Sound EXPLOSION = new Sound("explosion");

        #endregion

        public readonly string name;
        public Sound(string name) {
            this.name = name;
        }

        public void Play() {
            SoundController.PlaySound(this);
        }
    }
}
