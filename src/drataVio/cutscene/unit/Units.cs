/*
 * Starts every Unit of a cutscene together: StartEffects and Go both store the cutscene and return
 * one promise that resolves once each unit's Begin has resolved.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace drataVio.cutscene.unit {
	public class Units : MonoBehaviour {
		public Unit[] units;

		private ACutscene _parent;
		
		public IPromise StartEffects(ACutscene parent) {
			_parent = parent;

			return Promise.All(PrepareAll());
		}

		private List<IPromise> PrepareAll() {
			var promises = new List<IPromise>();

			foreach (var unit in units) {
				promises.Add(unit.Begin(_parent));
			}

			return promises;
		}

		public IPromise Go(ACutscene parent) {
			_parent = parent;

			return Promise.All(PrepareAll());
		}
	}
}
