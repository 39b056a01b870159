/*
 * Holds the three fixed camera poses used by TransportBattleController for the start, middle and
 * end of a transport battle. It adds no behaviour to ACameraController.
 */
using drataVio.town;
using scene;
using UnityEngine;

namespace drataVio.town
{
    public class TransportTownCameraController : ACameraController
    {
        public static readonly CameraState STATE_BATTLE_START   = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 46, 1, true);
        public static readonly CameraState STATE_BATTLE_MIDDLE  = new CameraState(new Vector3(3.71f, 6.3f, 9.86f), Quaternion.Euler(-0.7f, -19.67f, 14.71f), 40, 1, true);
        public static readonly CameraState STATE_BATTLE_END     = new CameraState(new Vector3(-11.33f, 11.04f, 14.84f), Quaternion.Euler(-1.72f, -8.75f, 6.68f), 48, 1, true);
    }
}
