/*
 * Picks the NPC logo sprite from the profile's faction; any faction other than the two handled
 * throws NotImplementedException.
 */
using System;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;


namespace prefabs {
    
    /// <summary>
    /// SetData gets its target with GetComponent&lt;Image&gt;, so an Image must be on the same
    /// object.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class NpcLogo : MonoBehaviour
    {
        public Sprite npcImage;
        public Sprite halloweenImage;

        public void SetData(INpcProfile profile) {
            var image = GetComponent<Image>();
            switch (profile.faction)
            {
                case "wildBunchGang":
                    image.sprite = npcImage;
                    break;
                case "scarecrow":
                    image.sprite = halloweenImage;
                    break;
                default:
                    throw new NotImplementedException("faction '"+profile.faction+"' doesn't exist");
            }
        }
    }
}
