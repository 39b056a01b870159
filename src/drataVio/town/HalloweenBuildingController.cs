/*
 * Shows the built model for any level above zero and the ruin for zero or below, so exactly one of
 * the two is active after SetLevel.
 */
using UnityEngine;

namespace drataVio.town
{
    public class HalloweenBuildingController : MonoBehaviour
    {
        public GameObject built;
        public GameObject ruin;

        public void SetLevel(int level)
        {
            built.SetActive(level > 0);
            ruin.SetActive(level <= 0);
        }
    }
}
