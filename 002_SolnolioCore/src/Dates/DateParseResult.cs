/*
 * Holds an input string with its candidate dates and notes, and derives validity and ambiguity
 * from how many candidates there are.
 */
namespace Solnolio.Core.Dates;

using System.Collections.Generic;

public sealed record DateParseResult(string Input, IReadOnlyList<DateCandidate> Candidates, IReadOnlyList<DateParseNote> Notes)
{
    public bool IsEmpty => string.IsNullOrWhiteSpace(Input);
    public bool IsValid => Candidates.Count > 0;
    public bool IsAmbiguous => Candidates.Count > 1;
    /// <summary>
    /// Gives a date only when there is exactly one candidate; both zero and several give null,
    /// which IsValid and IsAmbiguous tell apart.
    /// </summary>
    public GenDate? Date => Candidates.Count == 1 ? Candidates[0].Date : null;
}
