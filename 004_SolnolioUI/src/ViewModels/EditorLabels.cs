using Avalonia.Data.Converters;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Names in confirmation texts, composed from translated pieces so the sentence
/// works in every language — "fjern {0}" in English is not Norwegian.
/// </summary>
public static class EditorLabels
{
    /// <summary>
    /// A null name becomes empty text, so the translated sentence is still built rather than the
    /// binding failing.
    /// </summary>
    private static FuncValueConverter<string?, string> Label(Func<object?, string> text) =>
        new(name => text(name ?? ""));

    /// <summary>
    /// Each converter is built once and shared by every binding that uses it.
    /// </summary>
    public static IValueConverter Remove { get; } = Label(Texts.Edit.RemoveName);

    public static IValueConverter RoleOf { get; } = Label(Texts.Events.RoleOf);

    public static IValueConverter PositionOf { get; } = Label(Texts.Events.PositionOf);

    public static IValueConverter HowRelated { get; } = Label(Texts.Relations.HowRelated);

    public static IValueConverter KindOfLinkTo { get; } = Label(Texts.Relations.KindOfLinkTo);

    public static IValueConverter ProblemsWith { get; } = Label(Texts.Relations.ProblemsWith);

    public static IValueConverter OpenInstead { get; } = Label(Texts.Edit.OpenInstead);

    public static IValueConverter UseInstead { get; } = Label(Texts.Edit.UseInstead);

    public static IValueConverter Choose { get; } = Label(Texts.Links.ChooseName);

    /// <summary>A row whose kind still has to be chosen.</summary>
    public static IValueConverter EventType { get; } = Label(Texts.Edit.EventTypeOf);
}
