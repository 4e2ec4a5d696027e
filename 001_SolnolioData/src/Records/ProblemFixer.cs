using Solnolio.Core.Records;
using Solnolio.Data.Changes;
using Solnolio.Core.Names;
using Solnolio.Core.Dates;

namespace Solnolio.Data.Records;

/// <summary>
/// Carries out the fixes a problem can offer - all of them in one batch, undone together. Each
/// reuses what editing a fact already does, so a fixed problem looks exactly as if it had been
/// corrected by hand.
/// </summary>
public static class ProblemFixer
{
    /// <summary>
    /// All fixes go into the caller's builder, so they are applied or undone as one change.
    /// </summary>
    public static void Apply(ChangeBuilder b, IEnumerable<ProblemFix> fixes)
    {
        foreach (var fix in fixes)
            switch (fix.Kind)
            {
                // This case only matches with a non-blank surname. A blank one falls through to
                // default and throws.
                case ProblemKind.SurnameInCapitals when !string.IsNullOrWhiteSpace(fix.Surname):
                    NameEditor.SetParts(b, fix.RecordId,
                        PartsOf(b, fix.RecordId) with { Surname = ProblemFixes.Tidy(fix.Surname!) });
                    break;
                case ProblemKind.ExtraSpaces:
                    // Every part of the name is tidied, not only the surname.
                    NameEditor.SetParts(b, fix.RecordId, ProblemFixes.Tidy(PartsOf(b, fix.RecordId)));
                    break;
                case ProblemKind.RelationshipRoleInGroup:
                    EventEditor.MakePrincipal(b, fix.RecordId, fix.Position);
                    break;
                // A fix without a date falls to default and throws. The existing phrase is kept,
                // or is empty when there is none.
                case ProblemKind.DateCanBeRead when fix.Date is { } date:
                    var phrase = b.Get("event", fix.RecordId)?["date_phrase"] as string ?? "";
                    EventEditor.SetDate(b, fix.PersonId, fix.RecordId,
                        DateColumns.FromTyped(date, phrase, null));
                    break;
                default:
                    throw new InvalidOperationException($"There is no fix for {fix.Kind} here.");
            }
    }

    /// <summary>
    /// Reads through the builder, so it sees edits already made earlier in the same batch. A
    /// missing row gives all-null parts.
    /// </summary>
    private static NameParts PartsOf(ChangeBuilder b, Guid nameId)
    {
        var row = b.Get("person_name", nameId);
        return row is null
            ? new NameParts(null, null, null, null, null, null)
            : new NameParts(row["name_prefix"] as string, row["given"] as string, row["nickname"] as string,
                row["surname_prefix"] as string, row["surname"] as string, row["name_suffix"] as string);
    }
}
