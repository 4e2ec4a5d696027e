using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
/// Who may be named on a printed sheet: a private person, or a living one, is shown by a
/// placeholder word — "A living person", or the living name form chosen — and without dates
/// when the sheet protects them.
/// </summary>
public sealed class SheetPeople
{
    private readonly IReadOnlyDictionary<Guid, PersonRecord> _records;
    private readonly int _today;
    private readonly LivingNameForm _livingNames;
    private readonly PersonText _text = new();

    public SheetPeople(
        IReadOnlyDictionary<Guid, PersonRecord> records, TreeDetails details, Func<Guid, Sex> sexOf,
        DateOnly today, bool protect, LivingNameForm livingNames = LivingNameForm.Hidden)
    {
        _records = records;
        _livingNames = livingNames;
        Details = details;
        SexOf = sexOf;
        Today = today;
        // Packs the date as yyyymmdd, so 2024-03-05 becomes 20240305 and plain integer comparison
        // orders dates.
        _today = today.Year * 10_000 + today.Month * 100 + today.Day;
        Protect = protect;
    }

    public TreeDetails Details { get; }

    public Func<Guid, Sex> SexOf { get; }

    public DateOnly Today { get; }

    /// <summary>Whether the sheet withholds sensitive people.</summary>
    public bool Protect { get; }

    public PersonRecord? Record(Guid id) => _records.GetValueOrDefault(id);

    /// <summary>Whether the preferences hide this person on a sheet.</summary>
    public bool IsSensitive(Guid id)
    {
        var record = _records.GetValueOrDefault(id);
        // A person with no record counts as sensitive, so an unknown id is never shown by name.
        return record is null || record.Privacy == "private" || record.IsProtectedAsLiving(_today);
    }

    /// <summary>Whether any person in the shown part is sensitive — so the guard may apply at all.</summary>
    public bool AnySensitive => _records.Keys.Any(IsSensitive);

    /// <summary>Whether the person's truth is withheld for this sheet.</summary>
    public bool IsHidden(Guid id) => Protect && IsSensitive(id);

    /// <summary>
    /// Only protected sheets hide anyone; with Protect off every name shows even for sensitive
    /// people.
    /// </summary>
    public string Name(Guid id) =>
        IsHidden(id) ? HiddenWord(id) : PersonText.Name(Details.Person(id).Name);

    public string NameWithLife(Guid id)
    {
        if (IsHidden(id))
        {
            return HiddenWord(id);
        }

        var name = PersonText.Name(Details.Person(id).Name);
        var life = Life(id);
        // A person with no life text prints the bare name, with no empty brackets.
        return life == null ? name : Printing.NameWithLife(name, life);
    }

    public string? Life(Guid id) => IsHidden(id) ? null : _text.Life(Details.Person(id));

    /// <summary>The family group's note, with this sheet's words for a withheld person.</summary>
    public string? CoupleNote(Guid coupleId, Guid? viewer) =>
        _text.CoupleNote(Details.Couples.GetValueOrDefault(coupleId), Details.CoupleState(coupleId), viewer, viewer is { } v ? SexOf(v) : Sex.Unknown);

    /// <summary>The face-to-face line between two adjacent boxes, by what the marriage is and where the line falls in it.</summary>
    public string? PartnerLabel(Guid coupleId, Guid? partner, Guid? other)
    {
        // Despite its name, this flag is true only for an unmarried couple; an unknown couple
        // counts as married.
        var kind = Details.Couples.GetValueOrDefault(coupleId)?.Kind == CoupleKind.Unmarried;
        var former = Details.CoupleState(coupleId).IsFormer;
        return Capitalize(PersonText.PartnerLabel(
            partner is { } p ? SexOf(p) : Sex.Unknown,
            other is { } o ? SexOf(o) : Sex.Unknown,
            kind, former));
    }

    /// <summary>"Mother" or "Father", by the parent's code (no sex, no guess).</summary>
    public string ParentLabel(Guid id) => SexOf(id) switch
    {
        Sex.Male => Printing.Father,
        Sex.Female => Printing.Mother,
        _ => Printing.Parent,
    };

    private string HiddenWord(Guid id)
    {
        // With no record there is nothing to tell private from living, so the generic living
        // wording is used.
        if (_records.GetValueOrDefault(id) is not { } record)
        {
            return Printing.LivingPerson;
        }

        if (record.Privacy != "private")
        {
            // A living person's words, by the chosen form — "the living SURNAME" where that
            // form allows it.
            var shown = LivingNames.Shown(_livingNames, Details.Person(id).Name);
            // A null shown name means the form hides the name entirely, so the generic word stands
            // in.
            return shown is null ? Printing.LivingPerson
                : _livingNames == LivingNameForm.Surname ? Privacy.LivingSurname(PersonText.Name(shown))
                : PersonText.Name(shown);
        }

        // A private person never gets any part of their name, whatever living form is chosen.
        return Printing.PrivatePerson;
    }

    /// <summary>
    /// An empty label stays empty; otherwise only the first character changes, by the current
    /// culture.
    /// </summary>
    internal static string Capitalize(string text) => text.Length == 0 ? text :
        char.ToUpper(text[0], System.Globalization.CultureInfo.CurrentCulture) + text[1..];
}
