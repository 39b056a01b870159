/*
 * Holds three sprite renderers for the background, middle and foreground layers, with no
 * behaviour.
 */
using UnityEngine;

namespace drataVio.town
{
    public class GroupPatch : MonoBehaviour
    {
        public SpriteRenderer background;
        public SpriteRenderer middle;
        public SpriteRenderer foreground;
    }
}
