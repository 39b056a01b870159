/*
 * Controls one map region: its outline mesh, its sector meshes and the camera framing used to zoom
 * in on it. SetDisplayMode colors the outline. ShowSectors swaps the outline for sector meshes
 * colored from the map model and HideSectors swaps back. GetSectorIndex maps a tapped sector
 * transform to the index shared with Models.map.sectors.
 */
using System;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;

namespace drataVio.map
{
    public class RegionController : MonoBehaviour
    {
        public int regionID;
        public Region region;
        public Sector[] sectors;

        public CameraState GetCenter()
        {
            // The mesh-bounds center is taken into local space and negated; its x and z feed the
            // camera state's x and y.
            var pt = transform.InverseTransformPoint(region.mesh.bounds.center)*-1;
            // position of model is not in the center
            return new CameraState(new Vector3(pt.x, pt.z + 5, 0), MapCameraController.STATE_DEFAULT.rotation, 33, 1.9f, false);
        }

        public void SetDisplayMode(RegionDisplayMode mode)
        {
            switch (mode)
            {
                case RegionDisplayMode.CONQUERED:
                    region.SetColor(MapColors.conqueredRegion);
                    break;
                case RegionDisplayMode.CONQUERED_OUTPOST:
                    region.SetColor(MapColors.conqueredOutpostRegion);
                    break;
                case RegionDisplayMode.OUTPOST:
                    region.SetColor(MapColors.outpostRegion);
                    break;
                case RegionDisplayMode.CURRENT:
                    region.SetColor(MapColors.currentRegion);
                    break;
                default:
                    region.SetColor(MapColors.defaultRegion);
                    break;
            }
        }

        public void ShowSectors()
        {
            // Colors are set before the outline is hidden, so the sectors appear already
            // recolored.
            UpdateSectors();
            region.SetActive(false);
        }
        
        public void UpdateSectors()
        {
            // Sector view i is paired with Models.map.sectors[i], so that list must hold at least
            // as many entries as sectors. An active battle outranks liberation when the color is
            // chosen.
            for (var i = 0; i < sectors.Length; i++)
            {
                var sectorView = sectors[i];
                var sector = Models.map.sectors[i];
                sectorView.SetActive(true);
                if (sector.IsBattleActive())
                {
                    sectorView.SetColor(MapColors.battledSector);
                }
                else if (sector.isLiberated)
                {
                    sectorView.SetColor(MapColors.conqueredSector);
                }
                else
                {
                    sectorView.SetColor(MapColors.freeSector);
                }
            }
        }

        public int GetSectorIndex(Transform tx)
        {
            // Returns -1 when the transform is not one of this region's sectors, which callers
            // treat as a miss.
            return Array.FindIndex(sectors, sector => sector.transform == tx);
        }

        public void HideSectors()
        {
            region.SetActive(true);
            foreach (var sectorView in sectors)
                sectorView.SetActive(false);
        }
    }
}
