/*
 * Spins the icon at 100 degrees per second about z and passes clicks to the decoration's
 * OnClickVisit.
 */
using UnityEngine;

namespace drataVio.town
{
	public class VisitIcon : MonoBehaviour {
        public MeshFilter rotator;
        public VisitableDecorationController decorationController;

	    // Update is called once per frame
	    void Update ()
        {
            rotator.transform.Rotate(0, 0, Time.deltaTime * 100);
	    }

        public void OnClick()
        {
            decorationController.OnClickVisit();
        }
    }
}
