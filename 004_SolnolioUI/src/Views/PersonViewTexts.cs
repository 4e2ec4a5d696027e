/*
 * Supplies text converters for the person view's bindings. Each static property holds a
 * FuncValueConverter that takes the bound value as an object and returns the string from one
 * localized text method in Texts, mostly in Texts.Person. The property initializers run once, when
 * the class is first used, so every read of a property returns the same converter instance. The
 * converters share no state; each one only passes its input to its own text method.
 */
using Avalonia.Data.Converters;
using Solnolio.Core.Localization;
namespace Solnolio.UI.Views;

public static class PersonViewTexts
{
    /// <summary>
    /// The bound value is passed on unchanged, with no type check or formatting here, so
    /// Texts.Person.OpenPersonNamed alone decides how the value appears in the resulting text.
    /// </summary>
    public static FuncValueConverter<object, string> OpenPerson { get; } =
        new(v => Texts.Person.OpenPersonNamed(v));

    public static FuncValueConverter<object, string> EditLinkTo { get; } =
        new(v => Texts.Person.EditLinkTo(v));
        
    /// <summary>
    /// Unlike its neighbours, this converter draws its wording from the Texts.Couples group rather
    /// than Texts.Person, so changes to couple wording belong there.
    /// </summary>
    public static FuncValueConverter<object, string> EditCoupleWith { get; } =
        new(v => Texts.Couples.EditWith(v));

    public static FuncValueConverter<object, string> MoveNamed { get; } =
        new(v => Texts.Person.MoveChild(v));

    public static FuncValueConverter<object, string> EditName { get; } =
        new(v => Texts.Person.EditNameNamed(v));

    public static FuncValueConverter<object, string> EditEvent { get; } =
        new(v => Texts.Person.EditEventNamed(v));

    public static FuncValueConverter<object, string> EditNote { get; } =
        new(v => Texts.Person.EditNoteNamed(v));
        
    public static FuncValueConverter<object, string> EditCitationOf { get; } =
        new(v => Texts.Person.EditCitationOf(v));
        
    public static FuncValueConverter<object, string> ToggleCitationsOf { get; } =
        new(v => Texts.Person.ToggleCitationsOf(v));
        
    public static FuncValueConverter<object, string> OpenCitationLinkOf { get; } =
        new(v => Texts.Person.OpenCitationLinkOf(v));
    public static FuncValueConverter<object, string> EditCitation { get; } =
        new(v => Texts.Person.EditCitationNamed(v));

    public static FuncValueConverter<object, string> OpenCitationLink { get; } =
        new(v => Texts.Person.OpenCitationLinkNamed(v));

    public static FuncValueConverter<object, string> Supports { get; } =
        new(v => Texts.Person.Supports(v));

    public static FuncValueConverter<object, string> OpenTask { get; } =
        new(v => Texts.Person.OpenTaskNamed(v));
        
    public static FuncValueConverter<object, string> LooksResolved { get; } =
        new(v => Texts.Person.LooksResolvedNamed(v));
        
    public static FuncValueConverter<object, string> ToggleSuggestions { get; } =
        new(v => Texts.Person.ToggleSuggestions(v));
    
    public static FuncValueConverter<object, string> AddSuggestionTip { get; } =
        new(v => Texts.Person.AddSuggestionTip(v));

    public static FuncValueConverter<object, string> AddSuggestion { get; } =
        new(v => Texts.Person.AddSuggestionNamed(v));

    public static FuncValueConverter<object, string> Dismiss { get; } =
        new(v => Texts.Person.DismissNamed(v));

    public static FuncValueConverter<object, string> PictureOf { get; } =
        new(v => Texts.Person.PictureOf(v));

    public static FuncValueConverter<object, string> ParentsHeading { get; } =
        new(v => Texts.Person.ParentsHeading(v));

    public static FuncValueConverter<object, string> SiblingsHeading { get; } =
        new(v => Texts.Person.SiblingsHeading(v));

    /// <summary>
    /// Like every other property here, this one is getter-only, so the converter it holds cannot be
    /// replaced after the class is initialized.
    /// </summary>
    public static FuncValueConverter<object, string> OpenImage { get; } =
        new(v => Texts.Person.OpenImageNamed(v));
}
