using drataVio.models;
using UnityEngine;

namespace scene
{
    /// <summary>
    /// Shows the Halloween event's objects in the town while the user has the event: the token
    /// collector, tagged "halloweenEvent", and the boss, tagged "halloweenBoss", while its sector
    /// is on the map.
    /// </summary>
    public class HalloweenHandler : MonoBehaviour
    {
        public GameObject eventObject;
        public GameObject bossObject;

        public void SetData(User.HalloweenEvent e)
        {
            eventObject.SetActive(e != null);
            bossObject.SetActive(e != null && Models.map.GetHalloweenBossSector() != null);
        }
    }
}
