/*
 * Fades a full-screen image between black and clear and reports the end through a promise. The
 * GameObject's active state marks a fade in progress: it is switched on to start and off when
 * done, and a request made while it is on is rejected.
 */
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
    public class ScreenFader : MonoBehaviour
    {
        public const float FADE_SPEED = 1.8f;

        public Image background;

        IEnumerator DoFade(Color fromColor, Color toColor, IPendingPromise promise)
        {
            var progress = 0f;

            while (true)
            {
                background.color = Color.Lerp(fromColor, toColor, progress);

                if (progress >= 1f)
                {
                    break;
                }

                yield return null;

                // Progress grows by 1.8 per second, so a fade takes about 0.56 seconds. The last
                // pass draws toColor exactly, since Lerp clamps progress at 1.
                progress += FADE_SPEED*Time.deltaTime;
            }

            gameObject.SetActive(false);
            promise.Resolve();
        }

        public IPromise FadeIn()
        {
            if (gameObject.activeSelf)
            {
                return Promise.Rejected(new System.InvalidOperationException("screen fader is still active"));
            }

            var promise = new Promise();

            // The object is activated before StartCoroutine, which cannot run on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(DoFade(Color.black, Color.clear, promise));

            return promise;
        }

        public IPromise FadeOut()
        {
            if (gameObject.activeSelf)
            {
                return Promise.Rejected(new System.InvalidOperationException("screen fader is still active"));
            }

            var promise = new Promise();

            gameObject.SetActive(true);
            StartCoroutine(DoFade(Color.clear, Color.black, promise));

            return promise;
        }
    }
}
