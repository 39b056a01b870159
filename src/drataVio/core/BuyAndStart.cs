using System;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core {
	/// <summary>
	/// Coin prices for what the player lacks: waiting time, or wares short of a cost. Both are
	/// priced by the hour at the rate the training reset sets: a full reset costs 10 hours of money
	/// income or resetAllTrainingCoins coins. Missing wares count as the hours the town needs to
	/// produce them.
	/// </summary>
	public static class BuyAndStart {
		private static readonly string[] RESOURCES = { "money", "cattle", "gold", "fur", "wood" };

		public static int GetCoinsForTime(double seconds) {
			return seconds <= 0 ? 0 : CoinsForHours(seconds / 3600);
		}

		public static double GetMoneyPerHour() {
			return GetProductionPerHour("money");
		}

		/// <summary>
		/// Coins for the money missing from the town's stock; 0 when the stock covers it.
		/// </summary>
		public static int GetCoinsForMoney(int money) {
			return GetCoinsForCost(new Ware(money));
		}

		public static int GetCoinsForCost(Ware cost) {
			var missing = cost - Models.town.wares;
			double hours = 0;
			foreach (var resource in RESOURCES) {
				if (missing[resource] > 0) {
					hours += missing[resource] / Math.Max(1, GetProductionPerHour(resource));
				}
			}
			return CoinsForHours(hours);
		}

		// Rounded up to whole coins; the epsilon keeps float noise from adding a coin.
		private static int CoinsForHours(double hours) {
			return (int)Math.Ceiling(hours * Models.con.game.resetAllTrainingCoins / 10.0 - 1e-9);
		}

		// The production the money page shows: the maximum scaled by the town's energy level.
		private static double GetProductionPerHour(string resource) {
			double max;
			return Models.town.maxProduction.TryGetValue(resource, out max) ? max * Models.town.GetEnergyLevel() : 0;
		}
	}
}
