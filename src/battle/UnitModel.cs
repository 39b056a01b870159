/*
 * Holds a battle unit's party, type, current count and starting count. Every set of amount raises
 * AmountChanged, including the one in the constructor before any handler exists. ApplyDamage
 * raises DamageEvent after lowering the amount.
 */
using System;

namespace battle
{
	public class UnitModel
	{
		public BattlePartyType partyType { get; private set; }
		public string type { get; private set; }

		private int _amount;
		public int amount {
			get {
				return this._amount;
			}
			// Raises the event on every set, even when the value does not change.
			set {
				var oldAmount = this._amount;
				this._amount = value;
				if (AmountChanged != null) {
					AmountChanged (this, new UnitModelAmountEvent (oldAmount, this._amount));
				}
			}
		}

		public int startAmount { get; private set; }

		public event EventHandler<UnitModelAmountEvent> AmountChanged;

		public class UnitModelAmountEvent : EventArgs
		{
			public int oldAmount { get; private set; }
			public int newAmount { get; private set; }

			public UnitModelAmountEvent(int oldAmount, int newAmount)
			{
				this.oldAmount = oldAmount;
				this.newAmount = newAmount;
			}

			/// <summary>
			/// Positive when the amount dropped; for example, 10 to 7 gives 3.
			/// </summary>
			public int GetDelta()
			{
				return oldAmount - newAmount;
			}
		}

		public delegate void ApplyDamageDelegate(drataVio.models.Constants.Unit origin, int damage);
		public event ApplyDamageDelegate DamageEvent;

		public UnitModel(BattlePartyType partyType, string type, int amount) {
			this.partyType = partyType;
			this.type = type;
			this.amount = amount;
			this.startAmount = amount;
		}

		/// <summary>
		/// DamageEvent receives the requested damage, not the amount actually removed.
		/// </summary>
		public void ApplyDamage (drataVio.models.Constants.Unit origin, int damage) {
			// Damage beyond the units left stops at zero, so listeners checking for exactly zero
			// see the death.
			this.amount = Math.Max (0, this.amount - damage);
			if (DamageEvent != null) {
				DamageEvent (origin, damage);
			}
		}
	}
}
