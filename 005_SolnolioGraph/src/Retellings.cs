namespace Solnolio.Graph;

/// <summary>Identifies a family: either a recorded couple, or the one or two parents a child shares.</summary>
/// <remarks>
/// When both parents are known they are ordered by id, making <see cref="OfParents(Guid, Guid?)"/>
/// safe to call in either order.
/// </remarks>
public readonly partial record struct FamilyKey
{
	public FamilyKey(Guid? CoupleId, Guid? Parent1Id, Guid? Parent2Id)
	{
		this.CoupleId = CoupleId;
		this.Parent1Id = Parent1Id;
		this.Parent2Id = Parent2Id;
	}

	public Guid? CoupleId { get; }
	public Guid? Parent1Id { get; }
	public Guid? Parent2Id { get; }

	/// <summary>Whether the key names a recorded couple rather than a child's parents.</summary>
	public bool IsCouple => CoupleId is not null;

	public static FamilyKey OfCouple(Guid coupleId) => new(coupleId, null, null);

	/// <summary>
	/// Ordering by id means OfParents(a, b) and OfParents(b, a) give equal keys, so dictionary
	/// lookups match either way.
	/// </summary>
	public static FamilyKey OfParents(Guid parent, Guid? other) =>
		other is Guid o && o.CompareTo(parent) < 0
			? new FamilyKey(null, o, parent)
			: new FamilyKey(null, parent, other);
}

/// <summary>A single child in a <see cref="FamilyUnit"/>.</summary>
/// <param name="FromPartner1">Lineage from the unit's first partner, if any.</param>
/// <param name="FromPartner2">Lineage from the unit's second partner, if any.</param>
/// <param name="IsUncertain">True when either lineage is a challenged claim - an unresolved one.</param>
/// <remarks>
/// Lineage is kept per partner rather than collapsed to a single best claim.
/// </remarks>
public readonly record struct FamilyUnitChild(
	Guid PersonId,
	Pedigree? FromPartner1,
	Pedigree? FromPartner2,
	bool IsUncertain)
{
	/// <summary>How near this child is to any unit partner at all.</summary>
	public Pedigree Closest => (FromPartner1, FromPartner2) switch
	{
		(Pedigree a, Pedigree b) => (byte)a <= (byte)b ? a : b,
		(Pedigree a, null) => a,
		(null, Pedigree b) => b,
		_ => Pedigree.Birth
	};
}

/// <summary>A couple, or the parents a child was born of, together with their children.</summary>
/// <remarks>
/// <see cref="CoupleId"/> is set only when the unit is a recorded couple.
/// </remarks>
public sealed record FamilyUnit
{
	public FamilyUnit(FamilyKey Key, Guid? Partner1Id, Guid? Partner2Id, IReadOnlyList<FamilyUnitChild> Children)
	{
		this.Key = Key;
		this.Partner1Id = Partner1Id;
		this.Partner2Id = Partner2Id;
		this.Children = Children;
	}

	public FamilyKey Key { get; }
	public Guid? Partner1Id { get; }
	public Guid? Partner2Id { get; }
	public IReadOnlyList<FamilyUnitChild> Children { get; }
	public Guid? CoupleId => Key.CoupleId;
	/// <summary>
	/// Unknown partners are skipped, so this yields zero, one or two ids.
	/// </summary>
	public IEnumerable<Guid> Partners => new Guid?[] { Partner1Id, Partner2Id }.OfType<Guid>();

	public bool HasPartner(Guid personId) => Partner1Id == personId || Partner2Id == personId;
	/// <summary>
	/// Returns null when the person is not a partner; for a single-parent unit it returns null for
	/// that parent too.
	/// </summary>
	public Guid? OtherPartner(Guid personId) => Partner1Id == personId ? Partner2Id : Partner2Id == personId ? Partner1Id : null;
}
