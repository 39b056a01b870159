/*
 * Shows a loading bar that creeps toward 99% on its own and jumps ahead whenever the reported real
 * progress is higher.
 */
using UnityEngine;
using UnityEngine.UI;

namespace drataVio
{
    public class LoadingScreen : MonoBehaviour
    {
        const float MAX_FAKE_PROGRESS = 0.99f;

        public Text txtProgress;
        public Slider slider;

        float _realProgress;

        void Update()
        {
            float curProgress = Mathf.Max(_realProgress, slider.value);
            // Each second closes about 30% of the remaining gap. Example: at 0.5 with a 0.1 s
            // frame, 0.5 + 0.1 * 0.15 = 0.515. Even real progress of 1 is capped at 0.99.
            float newProgress = Mathf.Min(MAX_FAKE_PROGRESS, curProgress + Time.deltaTime * ((1f - curProgress) * 0.3f));
            slider.value = newProgress;
            txtProgress.text = slider.value.ToString("P0");
        }

        public void SetProgress(float progress)
        {
            _realProgress = progress;
        }

		public void Show()
		{
			// Only Show resets the bar; between calls it never moves backward.
			slider.value = 0f;
			_realProgress = 0f;
			txtProgress.text = slider.value.ToString("P0");
			gameObject.SetActive(true);
		}

		public void Hide()
		{
            gameObject.SetActive(false);
		}
    }
}
