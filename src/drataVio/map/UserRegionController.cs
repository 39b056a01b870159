/*
 * Paints the user's own region in its fixed color when the object awakes.
 */
using UnityEngine;

namespace drataVio.map {
    public class UserRegionController : MonoBehaviour
    {
        public Region region;

        private void Awake()
        {
            region.SetColor(MapColors.userRegion);
        }
    }
}
