/*
 * Carries one public integer level and no behaviour of its own.
 */
using UnityEngine;

namespace drataVio.town
{
    public class LightBakeObject : MonoBehaviour
    {
        public int level;
    }
}
