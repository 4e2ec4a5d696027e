namespace Solnolio.Core.Places;

/// <summary>
/// How an app asks for a place's name: which form, in which tongue, and whether the
/// recorded trace may stand in where the linked place has none.
/// </summary>
/// <param name="Form">The form asked for; modern by default.</param>
/// <param name="Language">The tongue asked for; the user's own by default.</param>
/// <param name="Fallback">The form that stands in when the asked-for one is missing; modern by default.</param>
public sealed record PlaceStyle(
    PlaceForm Form = PlaceForm.Modern,
    PlaceLanguage Language = PlaceLanguage.Own,
    PlaceForm Fallback = PlaceForm.Modern,
    PlaceForm? Second = PlaceForm.Historical)
{
    /// <summary>
    /// The linked place's name in this style, or the recorded trace where the style
    /// prefers the trace or the place has no name of its own.
    /// </summary>
    public string? Pick(string? linked, string? recorded) =>
        Form == PlaceForm.Recorded ? recorded ?? linked : linked ?? recorded;

    /// <summary>
    /// The name in this style when there is a linked place, otherwise null.
    /// </summary>
    public string? Linked(string? linked, string? recorded) =>
        linked is null
            ? null
            : Form == PlaceForm.Recorded ? recorded ?? linked : linked;
}
