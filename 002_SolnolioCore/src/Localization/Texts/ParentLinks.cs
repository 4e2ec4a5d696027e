namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of editing the link between a person and one of their parents.</summary>
public static class ParentLinks
{
    public static string EditParent => _area.Text(0);
    public static string MissingTitle => _area.Text(1);

    internal static readonly TextArea _area = new("ParentLinks",
        ["EditParent", "MissingTitle"],
        new("Edit parent") { Note = "Title of the messages when a parent's link to a child cannot be opened or saved." },
        new("This person is no longer recorded as a parent of the child. The link may have been removed."));
}
