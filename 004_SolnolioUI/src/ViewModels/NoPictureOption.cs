namespace Solnolio.UI.ViewModels;

/// The list row that stands for having no picture.
/// A picture is optional, and an optional choice needs a way to be left empty,
/// which is what this is.
public sealed record NoPictureOption(string Id, string Label)
{
    /// <summary>
    /// Restated only to keep the property init-less and read-only; the value is still the
    /// positional Id.
    /// </summary>
    public string Id { get; } = Id;

    /// How this option is shown in the selection box once it is chosen.
    public override string ToString() => Label;
}
