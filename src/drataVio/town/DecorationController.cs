/*
 * Activates the decoration's GameObject only when the user's town decorations contain its ID, and
 * returns whether it did.
 */
using System.Linq;
using drataVio.models.profiles;
using UnityEngine;

namespace drataVio.town
{
    public class DecorationController : MonoBehaviour
    {
        public int decorationID;

        public virtual bool MaybeShow(IUserProfileable user)
        {
            var enable = user.townDecorations.Contains(decorationID);
            gameObject.SetActive(enable);
            return enable;
        }
    }
}
