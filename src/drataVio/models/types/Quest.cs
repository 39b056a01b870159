/*
 * Defines a quest reference that finds its definition by ID in the shared constants, and an
 * immutable bundle of five resource amounts. The bundle has value equality, lookup by resource
 * name, component-wise comparison, scaling by an integer and subtraction.
 */
namespace drataVio.models.types
{

public class Quest
{
    public int questID;

    public Constants.Quest GetCon()
    {
        // The lookup into Models.con.quests runs on every call, so it always reads the constants
        // currently held by Models.con.
        return Models.con.quests[questID];
    }
}
public sealed class Ware
{
	public readonly int money;
	public readonly int cattle;
	public readonly int gold;
	public readonly int fur;
	public readonly int wood;

	[Newtonsoft.Json.JsonConstructor]
	public Ware (int money, int cattle, int gold, int fur, int wood)
	{
		this.money = money;
		this.fur = fur;
		this.wood = wood;
		this.gold = gold;
		this.cattle = cattle;
	}
	
	public Ware(Ware w): this (w.money, w.cattle, w.gold, w.fur, w.wood)
	{
	}

	public Ware (int money) : this (money, 0, 0, 0, 0)
	{
	}

	/// <summary>
	/// Two Wares are equal only when all five amounts match; null or an object of another type
	/// compares unequal.
	/// </summary>
	public override bool Equals (object obj)
	{
		Ware other = obj as Ware;
		return other != null && other.money == this.money && other.fur == this.fur 
			&& other.wood == this.wood && other.gold == this.gold && other.cattle == this.cattle;
	}

	/// <summary>
	/// A constant hash stays consistent with Equals whatever the field values are.
	/// </summary>
	public override int GetHashCode ()
	{
		return 0;
	}

	/// <summary>
	/// Keys must be the exact lowercase field names. Any other string, including null (which falls
	/// to default), throws ArgumentException.
	/// </summary>
	public int this [string res]
	{
		get {
			switch (res) {
			case "money":
				return this.money;
			case "cattle":
				return this.cattle;
			case "gold":
				return this.gold;
			case "fur":
				return this.fur;
			case "wood":
				return this.wood;
			default:
				throw new System.ArgumentException("resource type " + res + " invalid");
			}
		}
	}

	/// <summary>
	/// True only when every component is less or equal, so this is a partial order. For example,
	/// money 5 / cattle 0 against money 0 / cattle 5 is neither &lt;= nor &gt;=.
	/// </summary>
	public static bool operator <= (Ware w1, Ware w2)
	{
		return w1.money <= w2.money
			&& w1.fur <= w2.fur
			&& w1.wood <= w2.wood
			&& w1.gold <= w2.gold
			&& w1.cattle <= w2.cattle;
	}

	public static bool operator >= (Ware w1, Ware w2)
	{
		return w1.money >= w2.money
			&& w1.fur >= w2.fur
			&& w1.wood >= w2.wood
			&& w1.gold >= w2.gold
			&& w1.cattle >= w2.cattle;
	}

	/// <summary>
	/// Scales each component by the same factor, e.g. new Ware(10) * 3 gives money 30 with all
	/// other amounts still 0.
	/// </summary>
	public static Ware operator * (Ware w1, int scalar)
	{
		return new Ware (
				money: w1.money * scalar,
				fur: w1.fur * scalar,
				wood: w1.wood * scalar,
				gold: w1.gold * scalar,
				cattle: w1.cattle * scalar
			);
	}

	/// <summary>
	/// Components are subtracted without clamping, so a result can be negative: money 5 minus money
	/// 8 gives -3.
	/// </summary>
	public static Ware operator - (Ware w1, Ware w2)
	{
		return new Ware (
			money: w1.money - w2.money,
			fur: w1.fur - w2.fur,
			wood: w1.wood - w2.wood,
			gold: w1.gold - w2.gold,
			cattle: w1.cattle - w2.cattle
		);
	}
}
}
