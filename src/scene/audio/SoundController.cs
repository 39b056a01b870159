/*
 * Plays all game audio from one scene component, which the static methods reach through _instance.
 * Awake indexes the sound, ambient and music AudioSources by GameObject name, subscribes to model
 * and settings changes, sets mixer volumes from the settings and starts the default ambient and
 * music. Sound, AmbientSound and MusicTrack objects call the static Play methods, which look their
 * name up in those indexes. Settings changes stop or restart audio and reapply the mixer volumes,
 * while user and group changes trigger coin and message sounds.
 */
namespace scene.audio {
	using UnityEngine;
	using drataVio;
	using drataVio.models;
	using drataVio.models.types;
	using System;
	using System.Collections.Generic;
	using UnityEngine.Audio;
    using drataVio.core;

    

    public class SoundController : MonoBehaviour {

        /// <summary>
        /// Mixer volumes are in decibels. -80 is the lowest level an AudioMixer group accepts and
        /// serves as silent, while 0 leaves a channel at full level.
        /// </summary>
        public const float VOLUME_OFF = -80;
        /// <summary>
        /// Maps each channel to the exposed parameter name on the master mixer that
        /// SetChannelVolume reads and writes.
        /// </summary>
        public static readonly Dictionary<SoundChannel, string> channelToString = new Dictionary<SoundChannel, string>
        {
            {SoundChannel.AMBIENCE,"ambientVol"},
            {SoundChannel.SFX,"soundVol"},
            {SoundChannel.MUSIC,"musicVol"}
        };

        /// <summary>
        /// Single sources that are stopped when the sound or music setting is switched off.
        /// </summary>
        public AudioSource soundSource;
        public AudioSource ambientSource;
        public AudioSource musicSource;

        public AudioMixer master;
        public AudioSource[] soundSources;
        public AudioSource[] ambientSources;
        public AudioSource[] musicSources;

        // acess to this controller for clients that don't get its reference injected
        private static SoundController _instance;

        /// <summary>
        /// Sources keyed by their GameObject name, filled once in Awake.
        /// </summary>
        private Dictionary<string, AudioSource> _soundByName;
        private Dictionary<string, AudioSource> _ambientByName;
        private Dictionary<string, AudioSource> _musicByName;
        private AudioSource _currentAmbient;
        private AudioSource _currentMusic;


        #region " Action triggered sounds "
        /// <summary>
        /// Last seen coin and unread message counts. -1 means not seen yet, so the first change
        /// records a baseline without playing anything.
        /// </summary>
        private int _prevCoin = -1;
        private int _prevUserUnreadMessages = -1;
        private int _prevGroupUnreadMessages = -1;
        #endregion " Action triggered sounds "


        #region " Controller update "
        /// <summary>
        /// _instance is set first because SetChannelVolumes and the default Play calls below go
        /// through static methods that read it.
        /// </summary>
        void Awake() {
            _instance = this;

            // build dictionaries
            TranslateAudioSources(soundSources, out _soundByName);
            TranslateAudioSources(ambientSources, out _ambientByName);
            TranslateAudioSources(musicSources, out _musicByName);

            // add listeners for action triggered sounds
            ChangeEventSource<Group>.Changed += OnGroupChanged;
            // OnDestroy removes these subscriptions again.
            ChangeEventSource<drataVio.models.User>.Changed += OnUserChanged;
            Settings.SOUND.Changed += OnSoundSettingChanged;
            Settings.MUSIC.Changed += OnMusicSettingChanged;
            
            // adjust channel volumes, note that default values are 0; this assumes that default sound settings are ENABLED
            SetChannelVolumes();

            // set default audio
            _currentAmbient = ambientSources[0];
            // The current sources start as the first element of each array, so the first
            // DoPlayAmbient or DoPlayMusic has a source to stop; both arrays need at least one
            // element.
            _currentMusic = musicSources[0];
            scene.audio.AmbientSound.DEFAULT.Play();
            // When music is disabled, PlayMusic returns early and the default track is not started
            // here.
            scene.audio.MusicTrack.DEFAULT.Play();
        }

        void OnDestroy() {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
            ChangeEventSource<drataVio.models.User>.Changed -= OnUserChanged;
            Settings.SOUND.Changed -= OnSoundSettingChanged;
            Settings.MUSIC.Changed -= OnMusicSettingChanged;
        }


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so two sources with the same GameObject name
        /// make Awake fail.
        /// </summary>
        private static void TranslateAudioSources(AudioSource[] origin, out Dictionary<string, AudioSource> translated) {
            translated = new Dictionary<string, AudioSource>(origin.Length);
            foreach (AudioSource source in origin) {
                translated.Add(source.name, source);
            }
        }

        /// <summary>
        /// Volumes come only from the settings. For example, sound on and music off gives SFX and
        /// ambience 0 dB and music -80 dB.
        /// </summary>
        private void SetChannelVolumes() {
            // set ambient, if sound is enabled, default values, otherwise SOUND_OFF
            if (Settings.SOUND.IsEnabled()) {
                SetChannelVolume(SoundChannel.SFX, 0f);
                SetChannelVolume(SoundChannel.AMBIENCE, 0f);
            } else {
                SetChannelVolume(SoundChannel.SFX, VOLUME_OFF);
                SetChannelVolume(SoundChannel.AMBIENCE, VOLUME_OFF);
            }

            // set music, if music is enabled, default values, otherwise SOUND_OFF
            if (Settings.MUSIC.IsEnabled()) {
                // Music plays 8 dB below the effects and ambience.
                SetChannelVolume(SoundChannel.MUSIC, -8f);
            } else {
                SetChannelVolume(SoundChannel.MUSIC, VOLUME_OFF);
            }
        }


        /// <summary>
        /// Needs Awake to have run, since it reads _instance without a null check.
        /// </summary>
        public static void SetChannelVolume(SoundChannel channel, float volume) {
            _instance.master.SetFloat(channelToString[channel], volume);
        }


        /// <summary>
        /// Reads the channel's volume before overwriting it, so the caller can restore it later.
        /// </summary>
        public static void SetChannelVolume(SoundChannel channel, float volume, out float currentVolume) {
            _instance.master.GetFloat(channelToString[channel], out currentVolume);
            SetChannelVolume(channel, volume);
        }
        #endregion " Controller update "


        #region " Audio methods "
        public static void PlaySound(Sound sound) {
            // nothing can be played if SoundController was removed from GameController's GameObject
            if (_instance == null) {
                return;
            }

            _instance.DoPlaySound(sound);
        }

        private void DoPlaySound(Sound sound) {
            // A name with no matching source throws KeyNotFoundException from the indexer.
            _soundByName[sound.name].Play();
        }

        public static void PlayAmbient(AmbientSound ambient) {
            // nothing can be played if SoundController was removed from GameController's GameObject
            if (_instance == null) {
                return;
            }

            _instance.DoPlayAmbient(ambient);
        }

        private void DoPlayAmbient(AmbientSound ambient) {
            // Only one ambient source plays at a time; the previous one is stopped before the
            // switch.
            _currentAmbient.Stop();
            _currentAmbient = _ambientByName[ambient.name];
            _currentAmbient.Play();
        }

        /// <summary>
        /// offset is the start position in seconds, applied through AudioSource.time before
        /// playing.
        /// </summary>
        public static void PlayMusic(MusicTrack track, float offset = 0f) {
            // only when sound is enabled
            if (_instance == null || (!Settings.MUSIC.IsEnabled())) {
                return;
            }

            _instance.DoPlayMusic(track, offset);
        }

        public static void StopMusic() {
            // Needs Awake to have run; unlike the Play methods, it does not check _instance for
            // null.
            _instance._currentMusic.Stop();
        }

        private void DoPlayMusic(MusicTrack track, float offset) {
            _currentMusic.Stop();
            _currentMusic = _instance._musicByName[track.name];
            _currentMusic.time = offset;
            _currentMusic.Play();
        }

        #endregion " Audio methods "


        #region " Action triggered sounds "
        /// <summary>
        /// Coins spent plays only on a decrease, for example 120 to 100. New message plays only
        /// when the unread count rises, not when it falls after reading.
        /// </summary>
        public void OnUserChanged() {
            if (_prevCoin != -1 && Models.user.coin < _prevCoin) {
                Sound.COINS_SPENT.Play();
            }
            _prevCoin = Models.user.coin;
            if (_prevUserUnreadMessages != -1 && Models.user.numUnreadMessages > _prevUserUnreadMessages) {
                Sound.NEW_MESSAGE.Play();
            }
            _prevUserUnreadMessages = Models.user.numUnreadMessages;
        }

        /// <summary>
        /// Same rule as the user handler, applied to the group's unread message count.
        /// </summary>
        public void OnGroupChanged() {
            if (_prevGroupUnreadMessages != -1 && Models.group.numUnreadMessages > _prevGroupUnreadMessages) {
                Sound.NEW_MESSAGE.Play();
            }
            _prevGroupUnreadMessages = Models.group.numUnreadMessages;
        }
        #endregion " Action triggered sounds "


        #region " Setting triggered sounds "
        /// <summary>
        /// Enabling restarts the default ambient, and disabling stops the single sources assigned
        /// to this component. In both cases the mixer volumes are then reapplied from the settings.
        /// </summary>
        public void OnSoundSettingChanged(bool isEnabled) {
            if (isEnabled) {
                scene.audio.AmbientSound.DEFAULT.Play();
            } else {
                ambientSource.Stop();
                soundSource.Stop();
            }
            SetChannelVolumes();
        }

        /// <summary>
        /// Enabling restarts the default track, which PlayMusic allows only because the music
        /// setting now reads enabled. Disabling stops the single music source.
        /// </summary>
        public void OnMusicSettingChanged(bool isEnabled) {
            if (isEnabled) {
                scene.audio.MusicTrack.DEFAULT.Play();
            } else {
                musicSource.Stop();
            }
            SetChannelVolumes();
        }
        #endregion " Setting triggered sounds "


        #region " Events "
        public void PlayButtonClickSound() {
            Sound.BUTTON.Play();
        }

        /// <summary>
        /// Moves this component's GameObject, and anything parented to it, to a world position.
        /// Does nothing before Awake sets _instance.
        /// </summary>
        public static void Move(Vector3 worldPosition) {
            if (_instance != null) {
                _instance.transform.position = worldPosition;  
            }
        }
        #endregion " Events "
    }
}
