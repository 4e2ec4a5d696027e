/*
 * Validates and writes a person's name rows through a ChangeBuilder, first checking that the
 * owning person is live, of kind "person" and not locked. Add, Update and Delete each rewrite
 * sort_order as a dense 0..n-1 sequence through Renumber, and position 0 is the preferred name.
 * NamesOf gives the current order by sort_order, then created_at, then the id's hex text, so ties
 * still read in a stable order. Each write records the person as a subject of the change.
 */
using Solnolio.Data.Changes;
using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.Data.Records;

/// <summary>
/// A person's names. Every person keeps at least one, so a name can only be
/// deleted while another remains.
/// </summary>
public static class NameEditor
{
    /// <summary>
    /// The name types Validate accepts; any other value is rejected before anything is written.
    /// </summary>
    private static readonly HashSet<string> Types =
    [
        "AKA", "BIRTH", "IMMIGRANT", "MAIDEN", "MARRIED", "PROFESSIONAL", "OTHER"
    ];

    private static readonly HashSet<string> Forms = ["normalized", "recorded", "variant"];

    public static Guid Add(ChangeBuilder b, Guid personId, NameInput input)
    {
        RequirePerson(b, personId);
        Validate(input);

        var existing = NamesOf(b, personId);
        // With no date given, the empty date columns are still written, so all seven date fields
        // are set on insert.
        var when = input.Date ?? DateColumns.Empty;

        var values = Values(input);
        values["person_id"] = personId;
        // This provisional position is overwritten by the Renumber call below.
        values["sort_order"] = existing.Count;

        values["date_value"] = when.Value;
        values["date_phrase"] = when.Phrase;
        values["date_kind"] = when.Kind;
        values["date_precision"] = when.Precision;
        values["date_sort"] = when.Sort;
        values["date_min"] = when.Min;
        values["date_max"] = when.Max;

        var nameId = b.Insert("person_name", values);

        // A preferred name takes position 0 and the others shift down by one: for existing [A, B],
        // the new name gets 0, A gets 1 and B gets 2.
        if (input.MakePreferred)
            Renumber(b, [nameId, .. existing.Select(Id)]);
        else
            Renumber(b, [.. existing.Select(Id), nameId]);

        // A null citation list leaves citations untouched; only a given list is passed to Sync.
        if (input.Citations is { } given)
            CitationEditor.Sync(b, "person_name", nameId, given);

        b.AddSubject("person", personId);
        return nameId;
    }

    public static void Update(ChangeBuilder b, Guid nameId, NameInput input)
    {
        var personId = RequireName(b, nameId);
        Validate(input);

        // The date is written only when one is given, so a null Date keeps the stored date.
        b.Update("person_name", nameId, Values(input));

        if (input.Date is { } when)
            b.SetDate("person_name", nameId, when, "date");

        // Renumber runs even without MakePreferred, which compacts any gaps left in sort_order.
        var order = NamesOf(b, personId).Select(Id).ToList();
        if (input.MakePreferred)
        {
            order.Remove(nameId);
            order.Insert(0, nameId);
        }
        Renumber(b, order);

        if (input.Citations is { } given)
            CitationEditor.Sync(b, "person_name", nameId, given);

        b.AddSubject("person", personId);
    }

    /// <summary>
    /// Corrects the parts of a name, leaving its form alone. Dates and types go
    /// through `Update`.
    /// </summary>
    public static void SetParts(ChangeBuilder b, Guid nameId, NameParts parts)
    {
        var personId = RequireName(b, nameId);

        var name = b.Get("person_name", nameId)!;
        var fallback = name["name_text"] as string;

        // The stored name_text counts as a part, so a name that has text can have every structured
        // part cleared.
        var all = new[] { parts.Prefix, parts.Given, parts.Nickname, parts.SurnamePrefix, parts.Surname, parts.Suffix, fallback };
        if (all.All(t => Clean(t) is null))
            throw new InvalidOperationException(Texts.Names.NeedsPart);

        b.Update("person_name", nameId, new Dictionary<string, object?>
        {
            ["name_prefix"] = Clean(parts.Prefix),
            ["given"] = Clean(parts.Given),
            ["nickname"] = Clean(parts.Nickname),
            ["surname_prefix"] = Clean(parts.SurnamePrefix),
            ["surname"] = Clean(parts.Surname),
            ["name_suffix"] = Clean(parts.Suffix)
        });

        b.AddSubject("person", personId);
    }

    public static void Delete(ChangeBuilder b, Guid nameId)
    {
        var personId = RequireName(b, nameId);
        var all = NamesOf(b, personId);
        // A person's only name cannot be deleted.
        if (all.Count <= 1)
            throw new InvalidOperationException(Texts.Names.KeepsOneName);

        b.Delete("person_name", nameId);
        // The remaining names close the gap: deleting B from [A, B, C] leaves A at 0 and C at 1.
        Renumber(b, all.Select(Id).Where(id => id != nameId).ToList());
        b.AddSubject("person", personId);
    }

    /// <summary>Makes an order explicit. Reading also tie-breaks it, so in
    /// every case this is presentation rather than correctness.</summary>
    public static void NumberNames(ChangeBuilder b, Guid personId)
        => Renumber(b, NamesOf(b, personId).Select(Id).ToList());

    // ---- internals -----------------------------------------------------

    private static List<IReadOnlyDictionary<string, object?>> NamesOf(ChangeBuilder b, Guid personId)
        => b.FindLive("person_name", "person_id", personId)
            .OrderBy(n => (long)n["sort_order"]!)
            .ThenBy(n => (long)n["created_at"]!)
            .ThenBy(n => Convert.ToHexString((byte[])n["id"]!))
            .ToList();

    /// <summary>
    /// Every listed row is written, even when its sort_order already matches its index.
    /// </summary>
    private static void Renumber(ChangeBuilder b, List<Guid> order)
    {
        for (var i = 0; i < order.Count; i++)
            b.Update("person_name", order[i], "sort_order", (long)i);
    }

    private static Guid Id(IReadOnlyDictionary<string, object?> row)
        => Solnolio.Core.Ids.FromBytes((byte[])row["id"]!);

    private static Dictionary<string, object?> Values(NameInput input) => new()
    {
        ["name_type"] = input.Type,
        ["name_type_phrase"] = input.Type == "OTHER" ? Clean(input.TypePhrase) : null,
        ["name_form"] = input.Form,
        ["name_prefix"] = Clean(input.Parts.Prefix),
        ["given"] = Clean(input.Parts.Given),
        ["nickname"] = Clean(input.Parts.Nickname),
        ["surname_prefix"] = Clean(input.Parts.SurnamePrefix),
        ["surname"] = Clean(input.Parts.Surname),
        ["name_suffix"] = Clean(input.Parts.Suffix),
        ["name_text"] = Clean(input.Text),
        ["language"] = Clean(input.Language)
    };

    private static void Validate(NameInput input)
    {
        if (!Types.Contains(input.Type))
            throw new InvalidOperationException($"There is no name type '{input.Type}'.");
        if (!Forms.Contains(input.Form))
            throw new InvalidOperationException($"There is no name form '{input.Form}'.");

        var parts = input.Parts;
        var all = new[] { parts.Prefix, parts.Given, parts.Nickname, parts.SurnamePrefix, parts.Surname, parts.Suffix, input.Text };

        // Clean turns whitespace-only text into null, so a name made only of blanks fails here.
        if (all.All(t => Clean(t) is null))
            throw new InvalidOperationException(Texts.Names.NeedsPart);
    }

    private static void RequirePerson(ChangeBuilder b, Guid personId)
    {
        var person = b.Get("person", personId);
        // A row whose kind is not "person" is refused with the same message as a deleted person.
        if (person is null || person["deleted_at"] is not null || person["kind"] as string != "person")
            throw new InvalidOperationException(Texts.Edit.PersonGone);

        // SQLite hands booleans back as integers.
        if (person["locked"] is long locked && locked == 1)
            throw new InvalidOperationException(Texts.Names.PersonLocked);
    }

    private static Guid RequireName(ChangeBuilder b, Guid nameId)
    {
        var name = b.Get("person_name", nameId);
        if (name is null || name["deleted_at"] is not null)
            throw new InvalidOperationException(Texts.Names.NameGone);

        // The owner is checked as well, so a live name of a deleted or locked person cannot be
        // edited.
        var personId = Solnolio.Core.Ids.FromBytes((byte[])name["person_id"]!);
        RequirePerson(b, personId);
        return personId;
    }

    /// <summary>
    /// Returns null for null, empty or whitespace-only text, and the trimmed text otherwise.
    /// </summary>
    private static string? Clean(string? text)
        => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
