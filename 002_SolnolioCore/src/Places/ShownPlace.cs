namespace Solnolio.Core.Places;


/// <summary>A place as printed on a card back: its shown segments, most specific first.</summary>
public sealed record ShownPlace(IReadOnlyList<string> Parts, bool IsUncertain)
{
    /// <summary>The parts joined with commas.</summary>
    public string Text => string.Join(", ", Parts);

    /// <summary>The first (most specific) part, the compact form.</summary>
    public string Short => Parts.Count > 0 ? Parts[0] : "";
}
