namespace Solnolio.Core.Records;

using System.Linq;
using Solnolio.Core.Names;

/// <summary>
/// How much of a living person's name a view may reveal.
///
/// These are user-facing preferences, persisted as per-tree settings. The
/// most guarded form is also what an unknown setting falls back to.
/// </summary>
public enum LivingNameForm
    {
    /// <summary>Nothing of the name is shown.</summary>
    Hidden,

    /// <summary>The surname alone shows, together with its prefix.</summary>
    Surname,

    /// <summary>The name shows as recorded, when it has a given name or a surname.</summary>
    Full,
    }

/// <summary>
/// Maps each name form to its stored id and decides what part of a name each form reveals.
/// </summary>
public static class LivingNames
    {
    // The spelling a setting stores. One list, so the id can never drift from the
    // value it names.
    private static readonly (LivingNameForm Value, string Id)[] Ids =
    [
        (LivingNameForm.Hidden, "hidden"),
        (LivingNameForm.Surname, "surname"),
        (LivingNameForm.Full, "full"),
    ];

    /// <summary>
    /// Throws if the form is not one of the listed values, since First finds no match; every
    /// declared value has an id.
    /// </summary>
    public static string Id(LivingNameForm form) => Ids.First(i => i.Value == form).Id;

    /// <summary>
    /// Matching is exact and case-sensitive, so "Full" falls back to Hidden as well.
    /// </summary>
    public static LivingNameForm Parse(string id)
        {
        var match = Ids.FirstOrDefault(i => i.Id == id);
        // A tuple default has a null Id, which is how a missing or unknown setting shows; it falls
        // back to Hidden, the most guarded form.
        return match.Id is null ? LivingNameForm.Hidden : match.Value;
        }

    /// <summary>What a name still shows under a form.</summary>
    public static NameParts? Shown(LivingNameForm form, NameParts? name) => form switch
        {
        LivingNameForm.Surname when name is not null && !string.IsNullOrWhiteSpace(name.Surname)
            => new NameParts(null, null, null, name.SurnamePrefix, name.Surname, null),
        LivingNameForm.Full when name is not null && (!string.IsNullOrWhiteSpace(name.Given) || !string.IsNullOrWhiteSpace(name.Surname)) => name,
        _ => null,
        };
    }
