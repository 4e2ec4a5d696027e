using Solnolio.Core.Names;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>Display text for families.</summary>
public static class FamilyText
{
    /// <summary>Lead names only, per the name-ordering rule — never the full parts.</summary>
    public static string Title(NameParts? first, NameParts? second) => $"{Part(first)} – {Part(second)}";

    public static string Partners(NameParts? first, NameParts? second)
        => Texts.Shell.FamilyPartners(Full(first), Full(second));

    public static string? Children(int count) => count == 0 ? null : Texts.Shell.FamilyChildren(count);

    private static string Part(NameParts? name)
    {
        if (name == null) return "?";
        // Family labels use the lead (display) name, not the list surname, so a
        // family stays one line.
        var lead = PersonListOrder.Lead(name);
        // Falls back to the trimmed given name, and then to "?" when both are empty.
        if (lead.Length > 0) return lead;
        var given = name.Given?.Trim();
        return !string.IsNullOrEmpty(given) ? given! : "?";
    }

    private static string Full(NameParts? name)
        => name == null ? Texts.Common.UnknownLower : PersonText.Name(name);
}
