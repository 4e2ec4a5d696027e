/*
 * One possible reading of a date input: a GenDate, its confidence and an optional note.
 */
namespace Solnolio.Core.Dates;

public sealed record DateCandidate(GenDate Date, double Confidence, DateParseNote? Note = null)
{
    /// <summary>
    /// Declared get-only, so a with expression cannot replace Date, unlike Confidence and Note.
    /// </summary>
    public GenDate Date { get; } = Date;
}
