/*
 * Plays a unit's effects: dust and footstep sound, muzzle particles with camera shake and gunfire,
 * and death effects. Sound follows the SOUND setting, which is read in Start and then kept current
 * through a Changed handler that OnDestroy removes. Pitch and volume variation come from a random
 * generator that Seed can make repeatable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models.types;
using System;

namespace battle {
  public class UnitAnimator : MonoBehaviour {
    public UnitController unit;

    public ParticleSystem walkingDust;
    public ParticleSystem muzzle;
    public ParticleSystem muzzleProjectile;
    public ParticleSystem muzzleSmoke;
    public ParticleSystem muzzleFlash;
    public ParticleSystem dieFlash;
    public ParticleSystem splatter;

    public AudioSource unitAudio;
    public AudioSource gunAudio;

    public AudioClip stepSound;
    public AudioClip shotSound;
    public AudioClip dieSound;

    public GameObject shadowBlob;

    private CameraShaker _camShaker;
    private bool _animationSound;

    private System.Random _random = new System.Random();
    private Settings.SettingChanged _soundChanged;

    /// <summary>
    /// Throws if the main camera has no CameraShaker, so a scene must provide one before any unit
    /// starts.
    /// </summary>
    void Start() {
      _camShaker = Camera.main.GetComponent<CameraShaker>();
      if (_camShaker == null) {
        throw new Exception("illegal state: no CameraShaker found");
      }
      _animationSound = Settings.SOUND.IsEnabled();
      // Kept in a field so that OnDestroy can unsubscribe the very same delegate.
      _soundChanged = isEnabled => _animationSound = isEnabled;
      Settings.SOUND.Changed += _soundChanged;
    }

    void OnDestroy() {
      Settings.SOUND.Changed -= _soundChanged;
    }

    /// <summary>
    /// Replacing the generator makes the sequence of pitch and volume values repeat for the same
    /// seed.
    /// </summary>
    public void Seed(int seed) {
      _random = new System.Random(seed);
    }

    public void Step() {
      walkingDust.Play();
      if (!_animationSound) {
        return;
      }
      // Next(900, 1000) yields 900 to 999, so pitch falls between about 0.82 and 0.91. Volume is
      // 0.010 to 0.019 and is further scaled by 0.4 in PlayOneShot.
      unitAudio.pitch = _random.Next(900, 1000) / 1100f;
      unitAudio.volume = _random.Next(10, 20) / 1000f;
      unitAudio.PlayOneShot(stepSound, .4f);
    }

    public void Shoot() {
      muzzle.Play();
      muzzleProjectile.Play();
      muzzleSmoke.Play();
      muzzleFlash.Play();
      if (_camShaker) {
        _camShaker.Shake(0.01f, 0.2f);
      }
      if (!_animationSound) {
        return;
      }
      // Gun volume ranges from 0.75 to 0.999.
      gunAudio.volume = _random.Next(750, 1000) / 1000f;
      gunAudio.PlayOneShot(shotSound, 1f);
    }

    public void EndShootAnimation() {
      unit.EndShootAnimation();
    }

    /// <summary>
    /// Particles, shake and shadow removal happen before the sound check, so they still run when
    /// sound is off.
    /// </summary>
    public void Die() {
      dieFlash.Play();
      splatter.Play();
      if (_camShaker) {
        _camShaker.Shake(0.05f, 0.4f);
      }
      shadowBlob.SetActive(false);
      if (!_animationSound) {
        return;
      }
      unitAudio.volume = 1;
      unitAudio.PlayOneShot(dieSound, 1f);
    }
  }
}
