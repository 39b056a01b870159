/*
 * Bobs the icon up and down from its starting local position by a sine of time, 0.3 units each
 * way.
 */
using UnityEngine;

namespace drataVio.town
{
    public sealed class ForSaleIcon : MonoBehaviour
    {
        Vector3 startPosition;

        void Start()
        {
            startPosition = transform.localPosition;
        }

        void Update()
        {
            transform.localPosition = startPosition + new Vector3(0, Mathf.Sin(Time.time * 4.3f) * 0.3f, 0);
        }
    }
}
