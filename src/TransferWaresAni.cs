/*
 * Plays a short animation of an amount label flying from a screen point to the icon of one of five
 * resources. The static Animate forwards to the one instance that Init stores, and Start runs Init
 * and then hides the object, so Animate only works after that Start. Play resets position, scale
 * and alpha, and Update drives three phases from the elapsed time: the label pops up from zero
 * scale, then moves to the target while shrinking, then fades out near the end of the move. The
 * object deactivates once the fade ends, and a new Play interrupts a running one.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using drataVio.core;

public class TransferWaresAni : MonoBehaviour {
    /// <summary>
    /// Times are seconds since Play: popup 0 to 0.1, move 0.75 to 1.45, fade 1.05 to 1.55. For
    /// example, at t = 1.2 the move is at 0.45 / 0.7 ≈ 0.64 and the alpha is 1 − 0.15 / 0.5 = 0.7.
    /// </summary>
    private const float POPUP_START = 0f;
    private const float POPUP_DURATION = 0.1f;
    private const float POPUP_END = POPUP_START + POPUP_DURATION;

    private const float MOVE_START = 0.75f;
    private const float MOVE_DURATION = 0.7f;
    private const float MOVE_END = MOVE_START + MOVE_DURATION;

    private const float FADE_START = 1.05f;
    private const float FADE_DURATION = 0.5f;
    private const float FADE_END = FADE_START + FADE_DURATION;

    private static readonly Vector2 SCALE_POPUP = Vector2.zero;
    private static readonly Vector2 SCALE_MOVE = Vector2.one;
    private static readonly Vector2 SCALE_FADE = 0.25f * Vector2.one;

    public Text amount;
    public RectTransform moneyTarget;
    public RectTransform cattleTarget;
    public RectTransform goldTarget;
    public RectTransform furTarget;
    public RectTransform woodTarget;

    private static TransferWaresAni _instance;

    private Dictionary<string, RectTransform> _targets;
    private CanvasGroup _canvasGroup;

    private bool _initialized = false;

    private Vector2 _origin;
    private Vector2 _target;
    private float _timeStart;
    private bool _running = false;

    void Start() {
        Init();
        gameObject.SetActive(false);
    }

    private void Init() {
        if(_initialized) return;

        _instance = this;
        _targets = new Dictionary<string, RectTransform> {
            {"money", moneyTarget},
            {"cattle", cattleTarget},
            {"gold", goldTarget},
            {"fur", furTarget},
            {"wood", woodTarget}
        };
        _canvasGroup = GetComponent<CanvasGroup>();

        _initialized = true;
    }

    void Update() {
        if(!_running) return;

        float t = Time.time - _timeStart;
        if(t > POPUP_START && t < POPUP_END) {
            amount.transform.localScale = Vector2.Lerp(SCALE_POPUP, SCALE_MOVE, t / POPUP_DURATION);
        }

        if(t > MOVE_START && t < MOVE_END) {
            amount.transform.localScale = Vector2.Lerp(SCALE_MOVE, SCALE_FADE, (t - MOVE_START)  / MOVE_DURATION);
            transform.position = Vector2.Lerp(_origin, _target, (t - MOVE_START)  / MOVE_DURATION);
        }

        if(t > FADE_START && t < FADE_END) {
            _canvasGroup.alpha = Mathf.Lerp(1f, 0f, (t - FADE_START) / FADE_DURATION);
        }

        if(t >= FADE_END) {
            Stop();
        }
    }

    public static void Animate(string resource, int num, Vector2 origin) {
        _instance.Play(resource, num, origin);
    }

    private void Play(string resource, int num, Vector2 origin) {
        if(_running) Stop();

        _origin = origin;
        // The resource must be one of the five keys built in Init. Any other key makes the
        // dictionary indexer throw KeyNotFoundException.
        _target = _targets[resource].position;
        amount.text = Utilities.ShortNum(num, true);

        // Time.time is used, so the animation follows scaled game time.
        _timeStart = Time.time;
        transform.position = _origin;
        amount.transform.localScale = SCALE_POPUP;
        _canvasGroup.alpha = 1f;
        gameObject.SetActive(true);
        _running = true;
    }

    private void Stop() {
        gameObject.SetActive(false);
        _running = false;
    }

}
