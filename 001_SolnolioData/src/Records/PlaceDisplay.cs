using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Data.Records;

/// <summary>
/// Writes one event's place for its card, in whichever form the reader asked
/// to see it.
/// </summary>
public static class PlaceDisplay
{
    /// <summary>
    /// The fields are volatile so a style or places set on one thread is seen by readers on others.
    /// </summary>
    private static volatile Solnolio.Core.Places.PlaceStyle _style = new(
        PlaceForm.Modern, PlaceLanguage.Own, PlaceForm.Modern, PlaceForm.Historical);

    private static volatile Gazetteer _places;

    private static volatile PlaceFormatter _formatter;

    /// <summary>How to write a place; setting it renews the formatter for its language.</summary>
    public static PlaceStyle Style
    {
        get => _style;
        set
        {
            _style = value;
            // The formatter follows the style's language and is dropped while no places are
            // loaded.
            _formatter = _places is null ? null : new PlaceFormatter(_places, value.Language);
        }
    }

    /// <summary>The places to read against: the ones whose record was opened; absent, only what was written can be read.</summary>
    public static Gazetteer Places
    {
        get => _places;
        set
        {
            _places = value;
            // Clearing the places also clears the formatter, so Show then gives no historical
            // form.
            _formatter = value is null ? null : new PlaceFormatter(value, _style.Language);
        }
    }

    /// <summary>The formatter for the current places and style.</summary>
    internal static PlaceFormatter Formatter => _formatter;

    /// <summary>How to write one place: primary first, the other form beneath it where they differ, with any gap or union worth saying.</summary>
    internal static EventPlace Show(PersonRecordReader.PlaceText place, Guid? placeId, string recorded,
                                    int? min, int? max, PlaceStyle style = null, PlaceFormatter formatter = null)
    {
        style ??= _style;

        // A formatter passed in lets a caller pair it with a style other than the shared one.
        PlaceFormatter format = formatter ?? _formatter;
        string modern = place?.Text;
        HistoricalPlace historical = null;
        string note = null, union = null, selected;

        // The written form falls back to the modern text when nothing was recorded.
        string Form(PlaceForm form) => form switch
        {
            PlaceForm.Recorded => recorded ?? modern,
            PlaceForm.Historical => Split().Place?.Text,
            _ => modern,
        };

        // The historical reading is worked out once, on first need, and shared by the primary, the
        // second form and the notes; without a formatter, an id or a place it is an unknown gap
        // with no place.
        HistoricalPlace Split() => historical ??= format is not null && placeId is { } id && place is not null
            ? format.Historical(id, place.Nodes, min, max)
            : new HistoricalPlace(null, [], new HistoricalGap(HistoricalGapKind.NotKnown, null, [], null));

        // With no modern text nothing is shown, and no second form either.
        if (modern is null)
        {
            selected = null;
        }
        else if (style.Form is PlaceForm.Historical)
        {
            selected = Form(PlaceForm.Historical);

            if (selected is null)
            {
                // A fallback that is itself historical would fail again, so it turns to modern.
                selected = Form(style.Fallback is PlaceForm.Historical ? PlaceForm.Modern : style.Fallback);
                // The note says why the historical form is missing, worded for the form shown
                // instead.
                note = GapText(Split().Gap, style.Fallback);
            }
            else
            {
                union = UnionText(Split().UnionWith);
            }
        }
        else
        {
            selected = Form(style.Form);
        }

        string second = null;

        if (modern is not null && style.Second is { } secondary && secondary != style.Form)
        {
            second = Form(secondary);

            // A historical second form carries its union in brackets after it, since it has no
            // field of its own.
            if (secondary is PlaceForm.Historical && second is not null)
                second += UnionText(Split().UnionWith) is { } unionText ? $" ({unionText})" : null;

            // A second form equal to the primary, or to the recorded text when there is no
            // primary, adds nothing and is dropped.
            if (second == (selected ?? recorded)) second = null;
        }

        return new EventPlace(selected, second, note, union);
    }

    /// <summary>What stands where the place ceased, by the place's own account.</summary>
    private static string GapText(HistoricalGap gap, PlaceForm fallback)
    {
        string first = fallback is PlaceForm.Recorded ? Texts.Places.ShownAsWritten : Texts.Places.ShownToday;

        return gap?.Kind switch
        {
            HistoricalGapKind.NoDate => Texts.Places.GapNoDate(first),
            HistoricalGapKind.SpansChange => Texts.Places.GapSpansChange(first),
            HistoricalGapKind.Ambiguous => Texts.Places.GapAmbiguous(Join(gap.Choices.Select(c => c.Latest.Name), Texts.Places.OrJoin), first),
            HistoricalGapKind.NotKnown when gap.KnownFrom is { } from => Texts.Places.GapNotKnownFrom(from / 10000, first),
            HistoricalGapKind.NotKnown => Texts.Places.GapNotKnown(first),
            _ => null,
        };
    }

    /// <summary>The countries the place stood in union with, by their names in English.</summary>
    private static string UnionText(IReadOnlyList<string> @with) =>
        @with.Count is 0 ? null : Texts.Places.InUnionWith(Join(@with.Select(c => Countries.Find(c)?.English ?? c),
                                                                Texts.Places.AndJoin));

    /// <summary>Joins the names pairwise, left to right, with `pair`; empty when there are none.</summary>
    private static string Join(IEnumerable<string> names, Func<object, object, string> pair)
    {
        string joined = null;

        // Three names a, b, c become pair(pair(a, b), c), so the last pairing joins the last name.
        foreach (string name in names) joined = joined is null ? name : pair(joined, name);

        return joined ?? "";
    }
}

/// <summary>
/// What shows for one place in an event's place line: the primary form, a second
/// form where it differs, a note on why the primary form fell back, and the
/// countries the place stood in union with.
/// </summary>
internal sealed record EventPlace(string Linked, string Second, string Note, string Union);
