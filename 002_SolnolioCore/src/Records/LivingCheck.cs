namespace Solnolio.Core.Records;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A person as the living check sees them: the stored living flag, whether a death is
/// recorded, the sort dates the check is judged from, and whether the record is locked.
/// </summary>
public sealed record LivingFacts(Guid Id, bool? Living, bool Deceased, int? BirthSort, int? EarliestEventSort, int? EarliestChildBirthSort, bool Locked = false);

/// <summary>
/// What's wrong: a person is flagged alive while a death is recorded for them, or while
/// their birth lies beyond the rule's limit. Unflagged people are either
/// <see cref="ProbablyDeceased"/> - their evidence dates from long enough ago that they
/// plainly have died - or <see cref="Undecided"/>.
/// </summary>
public enum LivingIssue
    {
    MarkedLivingButDied,
    MarkedLivingButTooOld,
    ProbablyDeceased,

    /// <summary>No flag either way, and nothing shows them to be dead.</summary>
    Undecided,
    }

/// <summary>
/// What a finding is built on - it changes what you should do about it, so a sort date
/// nobody entered isn't mistaken for a confirmed life.
/// </summary>
public enum LivingEvidence
    {
    None,

    /// <summary>A recorded death.</summary>
    Death,

    /// <summary>Their own recorded birth date.</summary>
    Birth,

    /// <summary>Their earliest dated event.</summary>
    OwnEvent,

    /// <summary>A child's earliest birth, taken as the latest they could have been born
    /// 13 years before it.</summary>
    ChildBirth,
    }

/// <summary>
/// A person the check calls out, and why: the issue, what it is built on, the year the
/// evidence points to, a suggested living flag where there is one, and whether the record
/// is locked.
/// </summary>
public sealed record LivingFinding(Guid Id, LivingIssue Issue, LivingEvidence Evidence, int? LatestBirthYear, bool? Suggested, bool Locked);

/// <summary>
/// The living check, on sort dates (YYYYMMDD; unknown parts zeroed) and only on what's
/// stored. How old counts as dead is the <see cref="LivingRule"/>'s decision.
/// </summary>
public static class LivingCheck
    {
    /// <summary>
    /// Today is a sort date in the same YYYYMMDD form; findings keep the order of the input.
    /// </summary>
    public static IReadOnlyList<LivingFinding> Find(IEnumerable<LivingFacts> persons, LivingRule rule, int today)
        {
        var findings = new List<LivingFinding>();

        foreach (var person in persons)
            {
            if (person.Living == true && person.Deceased)
                {
                findings.Add(new(person.Id, LivingIssue.MarkedLivingButDied, LivingEvidence.Death, null, null, person.Locked));
                // A recorded death outranks the age test, so a person gets at most one finding.
                continue;
                }

            // Derive is called with deceased false so only the birth date decides; false means
            // born at or before today less Years, e.g. 19100000 against 20250101 with 110 years.
            if (person.Living == true && person.BirthSort is { } born && rule.Derive(false, born, today) == false)
                {
                findings.Add(new(person.Id, LivingIssue.MarkedLivingButTooOld, LivingEvidence.Birth, born / 10000, null, person.Locked));
                continue;
                }

            // Only unflagged people with no recorded death or birth are judged from indirect
            // evidence; anyone else unflagged gets no finding at all.
            if (person.Living is null && !person.Deceased && person.BirthSort is null)
                {
                var (latest, evidence) = LatestBirth(person);
                // With no evidence Derive is never reached, so the person is Undecided with
                // Evidence None and no year.
                if (latest is not null && rule.Derive(false, latest, today) == false)
                    findings.Add(new(person.Id, LivingIssue.ProbablyDeceased, evidence, latest / 10000, false, person.Locked));
                else
                    findings.Add(new(person.Id, LivingIssue.Undecided, evidence, latest / 10000, null, person.Locked));
                }
            }

        return findings;
        }

    // The earlier of the person's own first dated event and a child's first birth less
    // 13 years, with the kind it came from, so a finding can say what its evidence is
    // built on rather than stating a sort date nobody entered as fact.
    private static (int? Date, LivingEvidence Evidence) LatestBirth(LivingFacts p)
        {
        // Zero or negative sort dates count as not entered, so they can't pull the latest birth
        // back to year zero.
        var own = p.EarliestEventSort is > 0 ? p.EarliestEventSort : null;
        // 130_000 in YYYYMMDD steps back 13 years: a first child born 19500312 gives 19370312.
        var child = p.EarliestChildBirthSort is > 0 ? p.EarliestChildBirthSort - 130_000 : null;

        // On a tie the person's own event wins, so the evidence names their own record.
        return own is { } o && child is { } c
            ? o <= c ? (o, LivingEvidence.OwnEvent) : (c, LivingEvidence.ChildBirth)
            : own is { } owned
                ? (owned, LivingEvidence.OwnEvent)
                : child is { } kin
                    ? (kin, LivingEvidence.ChildBirth)
                    : (null, LivingEvidence.None);
        }
    }
