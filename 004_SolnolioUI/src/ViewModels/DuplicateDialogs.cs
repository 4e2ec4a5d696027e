/*
 * Builds the rows of a side-by-side merge dialog for two citations, two sources or two
 * repositories, and reads back which record each row favours. Each factory asks a duplicates
 * helper for the differing fields. It then maps every field through a label switch and, once per
 * record, a text switch, and Choice passes both texts through Shown so blank values read alike.
 * The field enum is kept as an int on MergeFieldChoice, so one row type serves all three record
 * kinds. The user sets TakesFirst or TakesSecond on each row, and the caller reads FromSecond with
 * the matching enum once the dialog is confirmed.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// One field two records disagree on, and which record to believe.
public sealed partial class MergeFieldChoice(int field, string label, string first, string second)
    : ObservableObject
{
    /// <summary>
    /// The record kind's field enum value, held as int so one row type serves citations, sources
    /// and repositories. FromSecond unboxes it with (T)(object), which succeeds only when T is an
    /// enum whose underlying type is int.
    /// </summary>
    public int Field { get; } = field;
    public string Label { get; } = label;
    public string First { get; } = first;
    public string Second { get; } = second;

    /// Whether the first record's value is taken. The second takes it
    /// otherwise: the choice is binary, so it is stored as one.
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TakesSecond))]
    private bool takesFirst = true;

    /// <summary>
    /// Inverse of TakesFirst with no storage of its own: setting it true sets TakesFirst false. The
    /// change notice for TakesSecond comes from the attribute on takesFirst, so bindings to either
    /// side stay in step.
    /// </summary>
    public bool TakesSecond { get => !TakesFirst; set => TakesFirst = !value; }
}

/// Comparing two records and deciding what a merge keeps.
/// Nothing is written here: the dialog yields the decisions and the caller
/// does the merging. Fields that agree are not listed.
public sealed class MergeDialogViewModel: DialogViewModel
{
    public required string Message { get; init; }

    /// What the columns are called: a source's title, a repository's name.
    public required string FirstHeading { get; init; }
    public required string SecondHeading { get; init; }

    /// What each record carries: a citation's facts, a source's citations, a repository's sources.
    public string FirstNote { get; init; } = "";
    public string SecondNote { get; init; } = "";

    /// Only the fields the two records disagree on, in order.
    public required IReadOnlyList<MergeFieldChoice> Fields { get; init; }

    public override bool IsResizable => true;

    /// The fields to take from the second record, as the fields themselves.
    public IReadOnlySet<T> FromSecond<T>() where T: struct, Enum => Fields
        .Where(f => f.TakesSecond)
        .Select(f => (T)(object) f.Field)
        .ToHashSet();

    // Citations ////

    public static MergeDialogViewModel ForCitations(CitationPair pair,
        Solnolio.Core.Dates.DateFormatter dates) => new()
    {
        Title = Texts.Sources.CompareTitle,
        ConfirmText = Texts.Sources.CompareConfirm,
        Message = Texts.Sources.CompareMessage,
        FirstHeading = Texts.Sources.CompareFirst,
        SecondHeading = Texts.Sources.CompareSecond,
        FirstNote = Texts.Sources.CompareSupports(pair.First.Facts),
        SecondNote = Texts.Sources.CompareSupports(pair.Second.Facts),
        Fields = CitationDuplicates.Differences(pair.First, pair.Second)
            .Select(f => Choice((int) f, CitationLabel(f),
                CitationText(pair.First, f, dates), CitationText(pair.Second, f, dates))).ToList()
    };

    /// <summary>
    /// Any value not named here gets the recorded-at-the-time label, which pairs with
    /// CitationText's last arm reading IsContemporary. Both switches must name the same fields to
    /// keep each label beside its own text.
    /// </summary>
    private static string CitationLabel(CitationField field) => field switch
    {
        CitationField.Page => Texts.Sources.FieldPage,
        CitationField.Date => Texts.Common.Date,
        CitationField.Transcription => Texts.Sources.FieldRecordSays,
        CitationField.Accessed => Texts.Sources.FieldConsulted,
        CitationField.Informant =>
            Texts.Sources.FieldInformant,
        _ => Texts.Sources.FieldRecorded
    };

    /// <summary>
    /// Returns null for an absent value, which Shown turns into the nothing text. Informant joins
    /// the linked person's name, the typed name and the relation, skipping blank ones: with no
    /// linked person and only a typed name and relation it gives "name, relation", and with all
    /// three blank it gives "", which Shown also treats as nothing.
    /// </summary>
    private static string? CitationText(CitationRecord c, CitationField field,
        Solnolio.Core.Dates.DateFormatter dates) => field switch
    {
        CitationField.Page => c.Page,
        CitationField.Date => dates.Format(c.DateValue, c.DatePhrase),
        CitationField.Transcription => c.Transcription,
        CitationField.Accessed => c.AccessedDate,
        CitationField.Informant => string.Join(", ", new[]
            { c.InformantPersonName is { } p ? PersonText.Name(p) : null,
                c.InformantName, c.InformantRelation }
            .Where(s => !string.IsNullOrWhiteSpace(s))),
        // Whether the record was written at the time, not whether the text is true.
        _ => c.IsContemporary is { } written
            ? (written ? Texts.Sources.RecordedAtTheTime : Texts.Sources.RecordedLater)
            : null
    };

    // Sources ////

    public static MergeDialogViewModel ForSources(SourceRecord first, SourceRecord second) => new()
    {
        Title = Texts.Sources.CompareSourcesTitle,
        ConfirmText = Texts.Sources.CompareConfirm,
        Message = Texts.Sources.CompareSourcesMessage,
        FirstHeading = first.Title,
        SecondHeading = second.Title,
        FirstNote = Texts.Sources.CompareCitations(first.Citations.Count),
        SecondNote = Texts.Sources.CompareCitations(second.Citations.Count),
        Fields = SourceDuplicates.Differences(first, second)
            .Select(f => Choice((int) f, SourceLabel(f),
                SourceText(first, f), SourceText(second, f))).ToList()
    };

    /// <summary>
    /// Agency takes the last arm along with any value not listed, matching the last arm of
    /// SourceText.
    /// </summary>
    private static string SourceLabel(SourceField field) => field switch
    {
        SourceField.Title => Texts.Common.Title,
        SourceField.Abbreviation => Texts.Sources.FieldShortTitle,
        SourceField.Author => Texts.Sources.FieldAuthor,
        SourceField.Publication => Texts.Sources.FieldPublication,
        SourceField.Publisher => Texts.Sources.FieldPublisher,
        SourceField.Type => Texts.Common.Type,
        SourceField.Classification => Texts.Sources.FieldClassification,
        _ => Texts.Sources.FieldAgency
    };

    /// <summary>
    /// Classification is nullable and shown by its display name; a null classification stays null
    /// so the row shows the nothing text.
    /// </summary>
    private static string? SourceText(SourceRecord s, SourceField field) => field switch
    {
        SourceField.Title => s.Title,
        SourceField.Abbreviation => s.Abbreviation,
        SourceField.Author => s.Author,
        SourceField.Publication => s.Publication,
        SourceField.Publisher => s.Publisher,
        SourceField.Type => s.Type,
        SourceField.Classification => s.Classification is { } c ? SourceClassifications.Name(c) : null,
        _ => s.Agency
    };

    // Repositories ////

    public static MergeDialogViewModel ForRepositories(RepositoryRecord first, RepositoryRecord second) => new()
    {
        Title = Texts.Sources.CompareRepositoriesTitle,
        ConfirmText = Texts.Sources.CompareConfirm,
        Message = Texts.Sources.CompareRepositoriesMessage,
        FirstHeading = first.Name,
        SecondHeading = second.Name,
        FirstNote = first.Sources == 0 ? Texts.Sources.HoldsNoSources : Texts.Sources.HoldsSources(first.Sources),
        SecondNote = second.Sources == 0 ? Texts.Sources.HoldsNoSources : Texts.Sources.HoldsSources(second.Sources),
        Fields = SourceDuplicates.Differences(first, second)
            .Select(f => Choice((int) f, RepositoryLabel(f),
                RepositoryText(first, f), RepositoryText(second, f))).ToList()
    };

    /// <summary>
    /// Description takes the last arm along with any field not listed, the same as in
    /// RepositoryText below.
    /// </summary>
    private static string RepositoryLabel(RepositoryField field) => field switch
    {
        RepositoryField.Name => Texts.Common.Name,
        RepositoryField.Type => Texts.Common.Type,
        RepositoryField.Address => Texts.Common.Address,
        RepositoryField.Phone => Texts.Sources.FieldPhone,
        RepositoryField.Email => Texts.Sources.FieldEmail,
        _ => Texts.Common.Description
    };

    private static string? RepositoryText(RepositoryRecord r, RepositoryField field) => field switch
    {
        RepositoryField.Name => r.Name,
        RepositoryField.Type => r.Type,
        RepositoryField.Address => r.Address,
        RepositoryField.Phone => r.Phone,
        RepositoryField.Email => r.Email,
        _ => r.Description
    };

    // Shared ////

    private static MergeFieldChoice Choice(int field, string label, string? first, string? second) =>
        new(field, label, Shown(first), Shown(second));

    /// <summary>
    /// Null, empty and whitespace-only values all show the same nothing text, and other values are
    /// trimmed, so " p. 12 " displays as "p. 12".
    /// </summary>
    private static string Shown(string? text) =>
        string.IsNullOrWhiteSpace(text) ? Texts.Sources.CompareNothing : text.Trim();
}
