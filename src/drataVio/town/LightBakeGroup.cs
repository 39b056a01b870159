/*
 * Declares no members; a GameObject carries nothing here but its type.
 */
using UnityEngine;

namespace drataVio.town
{
    public class LightBakeGroup : MonoBehaviour
    {
    }
}
