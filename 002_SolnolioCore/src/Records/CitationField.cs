/*
 * Names the fields a citation records, such as page, date and transcription.
 */
namespace Solnolio.Core.Records;

public enum CitationField
{
    Page,
    Date,
    Transcription,
    Accessed,
    Informant,
    Recorded,
}
