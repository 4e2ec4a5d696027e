/*
 * Checks each person's events, birth-parent links, names and group roles for facts that contradict
 * each other, adding one Problem per finding to a single shared list. Find walks the people in
 * order, checks for cancellation before each one, and runs the four private checks, which only
 * ever append. Results therefore come out grouped by person, in input order. The public helpers
 * IsPlaceholder, IsCapitals and HasExtraSpaces decide the name checks and are built on the
 * Placeholders set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solnolio.Core.Dates;

namespace Solnolio.Core.Records;

/// <summary>Finds facts that cannot be true together.</summary>
public static partial class ProblemFinder
{
    /// <summary>Events that only make sense on or near a person's death.</summary>
    public static IReadOnlySet<string> AfterDeathTypes { get; } =
        new HashSet<string>(StringComparer.Ordinal) { "DEAT", "BURI", "CREM", "PROB" };

    /// <summary>Words recorded instead of a name, meaning nobody knows it.</summary>
    public static IReadOnlySet<string> Placeholders { get; } =
        new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "NN", "N.N.", "N.N", "N N", "NA", "N.A.", "?", "??", "???", "-", "--", "_", "X", "XX",
            "Unknown", "Ukjent", "Ukjend", "Okänd", "Ukendt", "Unbekannt"
        };

    /// <summary>Runs every check over the people given.</summary>
    public static IReadOnlyList<Problem> Find(IEnumerable<ProblemPerson> persons,
        CancellationToken cancellationToken = default)
    {
        var result = new List<Problem>();
        foreach (var person in persons)
        {
            // Cancellation is checked once per person, so a person already being checked is always
            // finished before the exception is thrown.
            cancellationToken.ThrowIfCancellationRequested();
            Dates(person, result);
            Parents(person, result);
            Names(person, result);
            Roles(person, result);
        }
        return result;
    }

    private static void Dates(ProblemPerson p, List<Problem> result)
    {
        var dated = (IEnumerable<ProblemEvent>)p.Events;
        // Only events with both bounds count here: earliest is the one with the smallest Min and
        // latest the one with the largest Max, whatever their types.
        var earliest = dated.Where(e => e.Min != null && e.Max != null).MinBy(e => e.Min);
        var latest = dated.Where(e => e.Min != null && e.Max != null).MaxBy(e => e.Max);
        // If the largest Max falls before the smallest Min (say 1840 against 1850), one
        // DiedBeforeBirth is reported and the per-event checks are skipped, so they add nothing
        // more for that person.
        if (earliest?.Min is int min && latest?.Max is int max && max < min)
        { result.Add(new Problem(p.Id, ProblemKind.DiedBeforeBirth)); }
        else
            foreach (var e in p.Events)
            {
                // An event is tested against the earliest Min first, and against the latest Max
                // only if it passes, so one event yields at most one of these two problems; BIRT
                // and the after-death types are exempt from their own side.
                if (e.Type != "BIRT" && earliest?.Min is int start && e.Max is int end && end < start)
                    result.Add(new Problem(p.Id, ProblemKind.EventBeforeBirth, null, e.Type, RecordId: e.Id));
                else if (!AfterDeathTypes.Contains(e.Type) && latest?.Max is int end_ && e.Min is int m&& m > end_)
                    result.Add(new Problem(p.Id, ProblemKind.EventAfterDeath, null, e.Type, RecordId: e.Id));
            }

        foreach (var e in p.Events)
        {
            // A date is flagged only when its stored value cannot be read, it has a non-blank
            // phrase, and DateWords.Of gives nothing for that phrase.
            if (!DateWords.IsReadable(e.Value) && !string.IsNullOrWhiteSpace(e.Phrase)
                && DateWords.Of(e.Phrase) is null)
                result.Add(new Problem(p.Id, ProblemKind.DateCanBeRead, EventType: e.Type,
                    Text: e.Phrase.Trim(), RecordId: e.Id));
        }
    }

    private static void Roles(ProblemPerson p, List<Problem> result)
    {
        // A null GroupRoles list is treated as empty.
        foreach (var role in p.GroupRoles ?? new ProblemRole[0])
            if (GroupRoles.Relationship.Contains(role.Role))
                result.Add(new Problem(p.Id, ProblemKind.RelationshipRoleInGroup, role.Principal,
                    role.EventType, role.RoleWords, role.ParticipantId, Position: role.Position));
    }

    private static void Parents(ProblemPerson p, List<Problem> result)
    {
        // Each birth parent can give several problems; any RelationProblem not named below is
        // reported as ParentDiedLongBeforeBirth, with the parent's id as Other.
        foreach (var parent in p.BirthParents)
        foreach (var problem in RelationRules.CheckBirthLink(parent.Sex, parent.Life, p.Life))
            result.Add(new Problem(p.Id, problem switch
            {
                RelationProblem.ParentBornAfterChild => ProblemKind.ParentBornAfterChild,
                RelationProblem.ParentTooYoung => ProblemKind.ParentTooYoung,
                RelationProblem.MotherTooOld => ProblemKind.MotherTooOld,
                RelationProblem.MotherDiedBeforeBirth => ProblemKind.MotherDiedBeforeBirth,
                _ => ProblemKind.ParentDiedLongBeforeBirth
            }, Other: parent.Id));
    }

    private static void Names(ProblemPerson p, List<Problem> result)
    {
        foreach (var (id, name) in p.Names)
        {
            // Non-blank given name and surname joined by one space; this is the text shown for
            // placeholder and extra-space problems.
            var text = string.Join(" ", new[] { name.Given, name.Surname }
                .Where(t => !string.IsNullOrWhiteSpace(t))).Trim();
            // These checks are independent, so one name can raise several problems.
            if (IsPlaceholder(name.Given) || IsPlaceholder(name.Surname))
                result.Add(new Problem(p.Id, ProblemKind.PlaceholderName, Text: text, RecordId: id, Name: name));
            if (IsCapitals(name.Surname))
                result.Add(new Problem(p.Id, ProblemKind.SurnameInCapitals, Text: name.Surname.Trim(),
                    RecordId: id, Name: name));
            // For example, a surname "Ole Hansen" with no given name is flagged, but a placeholder
            // surname is not.
            if (string.IsNullOrWhiteSpace(name.Given)
                && name.Surname?.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length > 1
                && !IsPlaceholder(name.Surname))
                result.Add(new Problem(p.Id, ProblemKind.GivenNamesInSurname, Text: name.Surname.Trim(),
                    RecordId: id, Name: name));
            // Any of the six parts with a leading or trailing space, or a double space inside,
            // flags the whole name.
            if (new[] { name.Prefix, name.Given, name.Nickname, name.SurnamePrefix, name.Surname, name.Suffix }
                .Any(HasExtraSpaces))
                result.Add(new Problem(p.Id, ProblemKind.ExtraSpaces, Text: text, RecordId: id, Name: name));
        }
    }

    /// <summary>Whether a name part is a placeholder.</summary>
    public static bool IsPlaceholder(string? part) => part!=null && Placeholders.Contains(part.Trim());

    /// <summary>Whether a name part is written in capitals, such as "HANSEN"; a placeholder or a lone letter is not.</summary>
    public static bool IsCapitals(string? part) => part != null && !IsPlaceholder(part)
        && part.Count(char.IsLetter) > 1 && !part.Any(char.IsLower);

    /// <summary>Whether a name part carries accidental spaces.</summary>
    public static bool HasExtraSpaces(string? part) => part!=null && part.Length > 0
        && (part != part.Trim() || part.Contains("  ", StringComparison.Ordinal));
}
