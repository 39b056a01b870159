/*
 * Switches a group-war map region between one plain region and a per-sector view, colouring each
 * sector from the group's war model.
 */
using System;
using UnityEngine;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.map {
	public class GroupWarRegionController : MonoBehaviour {
		public Region region;
		public Sector[] sectors;

		void Awake() {
			region.SetColor(MapColors.groupWarRegion);
		}

		public void ShowSectors() {
			UpdateSectors();
			region.SetActive(false);
		}

		public void UpdateSectors() {
			// Without a group or war, sectors are left as they were, though ShowSectors still
			// hides the region.
			if (!Models.user.hasGroup || Models.group.groupWar == null) {
				Debug.LogWarning("UpdateSectors() - hasGroup = " + Models.user.hasGroup + ", groupWar = " + Models.group.groupWar);
				return;
			}

			// Scene sectors match model sectors by index, so the model needs at least as many
			// sectors.
			for (var i = 0; i < sectors.Length; i++) {
				var sector = sectors[i];
				var modelSector = Models.group.groupWar.sectors[i];
				sector.SetActive(true);

				var sectorOwner = modelSector.owner as models.profiles.IUserProfile;
				// A finished battle wins over ownership; after it come free, own, own group and
				// opponent.
				if (modelSector.dtBattleEnd != null) {
					sector.SetColor(MapColors.battledSector);
				} else if (sectorOwner == null) {
					sector.SetColor(MapColors.freeSector);
				} else if (sectorOwner.IsMyUser()) {
					sector.SetColor(MapColors.conqueredByMe);
				} else if (sectorOwner.group.groupID == Models.group.groupID) {
					sector.SetColor(MapColors.conqueredByGroup);
				} else {
					sector.SetColor(MapColors.conqueredByOpponent);
				}
			}
		}

		public int GetSectorIndex(Transform tx) {
			// Array.FindIndex gives -1 when the transform belongs to no sector.
			return Array.FindIndex(sectors, sector => sector.transform == tx);
		}

		public void HideSectors() {
			region.SetActive(true);
			foreach (var sector in sectors) {
				sector.SetActive(false);
			}
		}
	}
}
