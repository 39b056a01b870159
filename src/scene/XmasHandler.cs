using drataVio.models;
using UnityEngine;

namespace scene
{
    /// <summary>
    /// Shows the Xmas event's object in the town, tagged "xmasEvent", while the user has the event.
    /// </summary>
    public class XmasHandler : MonoBehaviour
    {
        public GameObject eventObject;

        public void SetData(User.XmasEvent e)
        {
            eventObject.SetActive(e != null);
        }
    }
}
