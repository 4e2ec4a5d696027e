namespace Solnolio.Core.Records;

/// The kinds of entity a picture can be linked to.
public static class MediaLinkTypes
{
    /// <summary>
    /// The names are lowercase and compared as written.
    /// </summary>
    public static IReadOnlyList<string> All { get; } =
        ["person", "couple", "event", "source", "citation"];
}
