using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

/// <summary>
/// The fixes a found problem can be offered. They only offer what they can defend: a fix is
/// only offered when the date reads one way, or when a spelling can be put right with nothing
/// in doubt.
/// </summary>
public sealed record ProblemFix(
    ProblemKind Kind, Guid PersonId, Guid RecordId,
    string? Surname = null, GenDate? Date = null, string? Position = null)
{
    /// <summary>
    /// These repeat the positional parameters as get-only properties, so the record cannot be
    /// changed with an object initializer.
    /// </summary>
    public ProblemKind Kind { get; } = Kind;
    public Guid PersonId { get; } = PersonId;
    public Guid RecordId { get; } = RecordId;
    public GenDate? Date { get; } = Date;
    public string? Position { get; } = Position;
}

/// <summary>Offers the fixes a found problem can be given.</summary>
public static partial class ProblemFixes
{
    /// <summary>Particles that stay small in normal writing.</summary>
    private static readonly HashSet<string> Particles = new(StringComparer.Ordinal)
    { "af", "av", "da", "de", "del", "della", "den", "der", "des", "di", "du", "la", "le",
      "ten", "ter", "van", "von", "zu" };

    /// <summary>The fix for a problem, when there is one that can be defended.</summary>
    public static ProblemFix? Proposed(Problem problem, DateInputOptions? options = null)
    {
        // CanFix decides which problems get a fix; past it, RecordId is taken to be set.
        if (!CanFix(problem)) return null;
        var record = problem.RecordId!.Value;
        return problem.Kind switch
        {
            ProblemKind.SurnameInCapitals => new ProblemFix(problem.Kind, problem.PersonId, record,
                Surname: NormalCase(problem.Text ?? "")),
            ProblemKind.ExtraSpaces => new ProblemFix(problem.Kind, problem.PersonId, record),
            ProblemKind.RelationshipRoleInGroup => new ProblemFix(problem.Kind, problem.PersonId,
                record, Position: GroupRoles.PositionOf(problem.Text, problem.Position)),
            // A date is only put right when it has one reading: which of several readings is
            // meant is not the tool's to decide.
            _ => Readings(problem.Text, options) is { Count: 1 } readings
                ? new ProblemFix(problem.Kind, problem.PersonId, record, Date: readings[0])
                : null
        };
    }

    /// <summary>Whether the problem is of a kind that has a fix, on a record the fix can change.</summary>
    public static bool CanFix(Problem problem) => problem.RecordId is not null && problem.Kind is
        ProblemKind.SurnameInCapitals or ProblemKind.ExtraSpaces or ProblemKind.RelationshipRoleInGroup
        or ProblemKind.DateCanBeRead;

    /// <summary>The dates a phrase could be read as.</summary>
    public static IReadOnlyList<GenDate> Readings(string? text, DateInputOptions? options = null)
    {
        var result = new List<GenDate>();
        result.AddRange(new DateInputParser(options).Parse(text).Candidates.Select(c => c.Date));
        return new ReadOnlyCollection<GenDate>(result);
    }

    /// <summary>A heading's words, with the small words kept small.</summary>
    public static string NormalCase(string text)
    {
        // The whole text is lowered first, so "VAN DER BERG" becomes "van der Berg".
        var words = Tidy(text).ToLower(CultureInfo.InvariantCulture).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var result = new List<string>(words.Length);
        for (var i = 0; i < words.Length; i++)
        {
            var word = words[i];
            // A particle keeps its small letter only when a word follows it; as the last word it
            // is capitalised, so "DE" alone becomes "De".
            result.Add(Particles.Contains(word) && i < words.Length - 1 ? word : Capitalize(word));
        }
        return string.Join(' ', result);
    }

    /// <summary>Text with its accidental spaces gone.</summary>
    public static string Tidy(string text) => string.Join(' ',
        text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    /// <summary>A name with its accidental spaces gone.</summary>
    public static NameParts Tidy(NameParts name) => new(TidyPart(name.Prefix), TidyPart(name.Given),
        TidyPart(name.Nickname), TidyPart(name.SurnamePrefix), TidyPart(name.Surname), TidyPart(name.Suffix));

    /// <summary>
    /// A part that is only white space becomes null, not an empty string.
    /// </summary>
    private static string? TidyPart(string? part) => part == null ? null
        : Tidy(part) is { Length: > 0 } tidy ? tidy : null;

    private static string Capitalize(string word)
    {
        var characters = word.ToCharArray();
        var start = true;
        for (var i = 0; i < characters.Length; i++)
        {
            // A letter is capitalised only at the start or right after an apostrophe or hyphen;
            // digits and other marks end the start, so "o'brien-smith" becomes "O'Brien-Smith".
            if (char.IsLetter(characters[i])) { if (start) characters[i] =
                char.ToUpper(characters[i], CultureInfo.InvariantCulture); start = false; }
            else start = characters[i] is '\'' or '-' or '’';
        }
        // "McLean", "O'Brien": the letter after the Mc and the apostrophe is a capital.
        if (characters.Length > 2 && characters[0] == 'M' && characters[1] == 'c'
            && char.IsLetter(characters[2]))
            characters[2] = char.ToUpper(characters[2], CultureInfo.InvariantCulture);
        // "mclean" reaches here as "Mclean" and leaves as "McLean".
        return new string(characters);
    }
}
