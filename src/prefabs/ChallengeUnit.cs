/*
 * Shows a unit count and tints its icon by count divided by the level average. Within 2.5% of the
 * average it is white, below it blends green toward yellow, and above it blends yellow toward red.
 * For example, 30 against 20 gives 1.5, halfway to red.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ChallengeUnit : MonoBehaviour
    {
        public Text unitNumText;
        public Image unitIconImage;

        public void SetData(int num, float avg)
        {
            unitNumText.text = num.ToString();
            float  singleAvg = num / avg;
            if (singleAvg < 0.975f)
            {
                unitIconImage.color = Color.Lerp(Color.green, Color.yellow, singleAvg);
            }
            else if (singleAvg > 1.025f)
            {
                unitIconImage.color = Color.Lerp(Color.yellow, Color.red, singleAvg - 1);
            }
            else
            {
                unitIconImage.color = Color.white;
            }
        }
    }
}
