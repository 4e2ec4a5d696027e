namespace Solnolio.Core.Records;

/// <summary>
/// The facts about a person that creation and editing both remember: their sex, whether they appear
/// to be living (null defers to the living rule), their access level, whether they are locked,
/// and the tags that group them.
/// </summary>
public sealed record PersonFlags(
  string Sex,
  bool? Living,
  string Privacy,
  bool Locked,
  IReadOnlyList<Guid> Tags) {

  /// <summary>The flags of a person not yet met or drawn in: sex unknown, default access, nothing locked.</summary>
  public static PersonFlags Unknown { get; } = new("U", null, "default", false, []);

  /// <summary>Whether this person is living now, by the recorded fact or the living rule's derivation.</summary>
  public bool IsLiving(LivingRule rule, bool deceased, int? birthSort, int today) =>
    Living ?? rule.Derive(deceased, birthSort, today) ?? false;
}
