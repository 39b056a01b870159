/*
 * Displays one ware type's transport on the map, switching among transporting, returning and
 * blocked sprites. On tap it opens either that transport's details or the outposts page for its
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using System.Linq;
using prefabs;
using scene.ui;

namespace drataVio.map
{
    public class TransportIcon : MonoBehaviour
    {
        public string type;
        public Image icon;
        public Sprite transporting;
        public Sprite returning;
        public Sprite blocked;

        public void SetTransporting()
        {
            icon.sprite = transporting;
        }

        public void SetReturning()
        {
            icon.sprite = returning;
        }

        public void SetBlocked()
        {
            icon.sprite = blocked;
        }

        public void OnClick()
        {
            // First throws if no transport carries this type. The outpost ID links the tap to a
            // transport sector.
            var outpostID = Models.map.transports.Values.First(x => x.wareType == type).outpostID;
            var transportDetails = Models.map.transportSectors.Any(x => x.GetOutpostID() == outpostID);
            if (transportDetails)
            {
                Window.Show<TransportDetailsPage>("transportDetails", page => page.SetData(Models.map.transportSectors.First(x => x.GetOutpostID() == Models.map.transports[type].outpostID)));
            }
            else
            {
                // Without a matching transport sector, the outposts page opens filtered to this
                // ware type.
                Fullscreen.Show<OutpostsPageController>("outpost", p => p.SetType(type));
            }
        }
    }
}
