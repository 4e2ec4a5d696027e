/*
 * Edits one place name. The constructor fills the kind, name, language and a date field from an
 * existing record or from defaults, and ToInput packs them into a PlaceNameInput. The selected
 * kind decides which parts reach the input: a language only for a translation, the date columns
 * only for a historical name. CanConfirm requires the name to hold some non-space text.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Places;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog behind "Add a name" and "Rename": historical,
/// variant, or translation (per-language), optionally with a when.</summary>
public sealed partial class PlaceNameDialogViewModel : DialogViewModel
{
    public PlaceNameDialogViewModel(DatePreferences dates, PlaceNameRecord? name = null)
    {
        Kinds =
        [
            new TreeChoice<string>("historical", Texts.Places.NameHistorical),
            new TreeChoice<string>("variant", Texts.Places.NameVariant),
            new TreeChoice<string>("translation", Texts.Places.NameTranslation),
        ];

        // An unknown or missing kind falls back to the first choice, "historical". With a null
        // record every field starts empty.
        SelectedKind = Kinds.FirstOrDefault(k => k.Value == name?.Kind) ?? Kinds[0];
        Name = name?.Name ?? "";
        Language = name?.Language ?? "";
        Period = new DateFieldViewModel(
            name?.DateValue, name?.DatePhrase, null, dates.Formatter, dates.NormalizesTypedDates)
        {
            Label = Texts.Places.When,
            Placeholder = Texts.Places.NamePlaceholder,
        };
    }

    public IReadOnlyList<TreeChoice<string>> Kinds { get; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsHistorical), nameof(IsTranslation), nameof(KindHelp))]
    public partial TreeChoice<string> SelectedKind { get; set; }

    public bool IsHistorical => SelectedKind.Value == "historical";
    public bool IsTranslation => SelectedKind.Value == "translation";

    /// <summary>
    /// Any value other than historical or variant shows the translation help.
    /// </summary>
    public string KindHelp => SelectedKind.Value switch
    {
        "historical" => Texts.Places.HelpHistorical,
        "variant" => Texts.Places.HelpVariant,
        _ => Texts.Places.HelpTranslation,
    };

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Name { get; set; } = "";

    [ObservableProperty]
    public partial string Language { get; set; } = "";

    public DateFieldViewModel Period { get; }

    protected override bool CanConfirm() => Name.Trim().Length > 0;

    /// <summary>
    /// Name and Language pass untrimmed. Period keeps its value when the kind changes, but only a
    /// historical name carries it.
    /// </summary>
    public PlaceNameInput ToInput() => new(
        SelectedKind.Value,
        Name,
        IsTranslation ? Language : null,
        IsHistorical ? Period.ToColumns() : null);
}
