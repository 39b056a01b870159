/*
 * Names a music track. Play hands it to SoundController, which does nothing while music is
 * disabled; otherwise it switches to the AudioSource named like the track and plays from the
 * start.
 */
namespace scene.audio {

    public class MusicTrack : IPlayableAudio {

        #region Music Track Names

        public const float BATTLE_RIFF_POSITION = 12f;
        public static readonly MusicTrack DEFAULT = new MusicTrack("default");
        public static readonly MusicTrack BATTLE = new MusicTrack("battle");

        #endregion

        public readonly string name;
        public MusicTrack(string name) {
            this.name = name;
        }

        public void Play() {
            SoundController.PlayMusic(this);
        }
    }
}
