using Solnolio.Core.Dates;
using Solnolio.Core.Records;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// The sources a person page cites, numbered for a notes list under the sheet: each source keeps
/// one number wherever it supports and one entry in the list.
/// </summary>
public sealed class SheetNotes
{
    private readonly Dictionary<Guid, int> _numbers = new();
    private readonly List<string> _texts = new();
    private DateFormatter _dates;

    public SheetNotes(DateFormatter dates) => _dates = dates;

    /// <summary>The notes in number order, ready for the sheet.</summary>
    public IReadOnlyList<string> Texts => _texts;

    /// <summary>The sources of one record supporting any of one fact, as their note numbers in order.</summary>
    public IReadOnlyList<int> For(PersonRecord record, Func<CitedPersonFact, bool> supports)
    {
        var result = new List<int>();
        foreach (var source in record.Sources.Where(s => s.Supports.Any(supports)))
        {
            // A source's first use appends its text and takes the next number, so numbers start at
            // 1 and match list positions.
            if (!_numbers.TryGetValue(source.CitationId, out var number))
            {
                _texts.Add(Text(source));
                number = _texts.Count;
                _numbers[source.CitationId] = number;
            }

            // Two citations of one source within one record still yield its number only once.
            if (!result.Contains(number))
            {
                result.Add(number);
            }
        }

        // Sorting gives ascending numbers even when a later source was numbered first on an
        // earlier fact.
        result.Sort();
        return result;
    }

    private string Text(CitedSourceRecord source) =>
        string.Join(", ", new[] { source.Title, source.Page, PersonFacts.DateOrWords(_dates, source.DateValue, source.DatePhrase) }
            .Where(p => !string.IsNullOrWhiteSpace(p)));
}
