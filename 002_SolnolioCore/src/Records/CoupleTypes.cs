using Solnolio.Core.Localization;

namespace Solnolio.Core.Records;

/// <summary>
/// A couple's kind (married, partners, unmarried, or unknown) and each kind's display name.
/// </summary>
public static class CoupleTypes
{
    /// <summary>All kinds, unknown first.</summary>
    public static IReadOnlyList<string> All { get; } = ["unknown", "married", "partners", "unmarried"];

    /// <summary>
    /// A kind outside the four known ones is shown as its raw text rather than a translated name.
    /// </summary>
    public static string Name(string? type) => type switch
    {
        "married" => Texts.Couples.TypeMarried,
        "partners" => Texts.Couples.TypePartners,
        "unmarried" => Texts.Couples.TypeUnmarried,
        "unknown" => Texts.Couples.TypeUnknown,
        _ => type!,
    };
}
