/*
 * Backs the dialog for adding or editing one person name. NameFieldsViewModel holds the type and
 * name parts, and this class adds the free text, language, date, preferred flag, citations and
 * delete. The constructor wires both child view models so that their Confirm callback runs
 * ConfirmCommand when it is allowed, and any change in the parts re-checks whether confirming is
 * allowed. After the dialog closes the caller checks DeleteRequested, then reads ToInput, which
 * keeps the stored raw text when the shown text was left unchanged.
 */
using Solnolio.Core;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// Add or edit a name: a type dropdown, then the type's own fields
/// (part fields or the free text).
public sealed partial class NameDialogViewModel: DialogViewModel
{
    /// <summary>
    /// Empty for a new name or for a stored name without a date; ShowsDate depends on that.
    /// </summary>
    private readonly string _originalDate;
    private readonly string? _storedText;
    private readonly FieldTasks? _fieldTasks;

    public NameDialogViewModel(PersonNameRecord? existing, bool isPreferred, bool isOnlyName,
        Solnolio.Core.Dates.DateInputParser? parser = null, Solnolio.Core.Dates.DateFormatter? dates = null,
        bool normalizeDates = false)
    {
        // The same formatter builds the Period field and _originalDate, so both show the date in
        // one wording.
        var format = dates ?? new Solnolio.Core.Dates.DateFormatter();
        // Built before the existing-name check, so a new name also gets a Period, though ShowsDate
        // keeps it hidden and ToInput sends no date.
        Period = new DateFieldViewModel(existing?.DateValue, existing?.DatePhrase, parser, format, normalizeDates)
        {
            Label = Texts.Names.PeriodLabel,
            Placeholder = Texts.Names.PeriodPlaceholder,
            Confirm = () => { if (ConfirmCommand.CanExecute(null)) ConfirmCommand.Execute(null); }
        };
        Existing = existing;
        WasPreferred = isPreferred;
        IsOnlyName = isOnlyName;
        IsPreferred = isPreferred;
        Fields = new NameFieldsViewModel(existing)
        {
            Confirm = () => { if (ConfirmCommand.CanExecute(null)) ConfirmCommand.Execute(null); }
        };
        // CanConfirm reads Fields.SelectedType and Fields.HasParts, which raise no notice on this
        // object, so every property change in Fields re-queries the command.
        Fields.PropertyChanged += (_, _) => ConfirmCommand.NotifyCanExecuteChanged();
        if (existing is null)
        {
            // A new name leaves Text, Language and _shownText empty and _storedText null, so
            // ToInput always takes the typed text.
            _originalDate = "";
            return;
        }
        // The raw stored wording, kept when the shown text is left untouched.
        _storedText = existing.Text;
        // Slashes become spaces and runs of spaces collapse, so "Given /Surname/" shows as "Given
        // Surname".
        _shownText = GedcomNameText(existing.Text);
        Text = _shownText;
        Language = existing.Language ?? "";
        // The original shown date; a name without one shows no date field.
        _originalDate = format.Format(existing.DateValue, existing.DatePhrase) ?? "";
    }

    public PersonNameRecord? Existing { get; }
    public bool IsEdit => Existing is not null;
    public override bool IsResizable => true;

    public NameFieldsViewModel Fields { get; }

    public FieldTasks? FieldTasks
    {
        init
        {
            _fieldTasks = value;
            // An init accessor runs after the constructor, so Existing is already set here. A new
            // name gets no research tasks because there is no Id to key them on.
            if (value is not null && Existing is { } edited)
            {
                var id = edited.Id;
                // The second delegate runs when called, so it reports whether the given part is
                // missing at that moment and its value then, not at dialog open.
                Fields.GivenResearchTask = value.For(ResearchField.GivenName, id, () => null,
                    () => (ResearchGaps.NamePartIsMissing(Fields.Given), Fields.Given));
                Fields.SurnameResearchTask = value.For(ResearchField.Surname, id, () => null,
                    () => (ResearchGaps.NamePartIsMissing(Fields.Surname), Fields.Surname));
            }
        }
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Text { get; set; } = "";

    /// The stored text as shown, with the surname slashes taken out.
    private readonly string _shownText = "";
    /// <summary>
    /// The text and language boxes appear only when the edited name already had a value; a new name
    /// shows neither.
    /// </summary>
    public bool ShowsText => HasStored(Existing?.Text);

    [ObservableProperty] public partial string Language { get; set; } = "";
    public bool ShowsLanguage => HasStored(Existing?.Language);
    public DateFieldViewModel Period { get; }
    public bool ShowsDate => _originalDate.Length > 0;
    [ObservableProperty] public partial bool IsPreferred { get; set; }
    public bool WasPreferred { get; }
    /// <summary>
    /// A name that is already preferred cannot be un-preferred here. ToInput reports only a newly
    /// granted preference, as IsPreferred &amp;&amp; !WasPreferred.
    /// </summary>
    public bool CanChangePreferred => !WasPreferred;
    public string PreferredHelp => WasPreferred
        ? Texts.Names.PreferredHelpWas
        : Texts.Names.PreferredHelp;
    public bool IsOnlyName { get; }

    /// <summary>
    /// Neither the last remaining name nor an unsaved name can be deleted.
    /// </summary>
    public bool CanDelete => IsEdit && !IsOnlyName;

    [RelayCommand]
    private void Delete()
    {
        if (!CanDelete) return;
        // The flag is set before Close, so a confirmed result already carries the delete request;
        // callers check DeleteRequested before ToInput.
        DeleteRequested = true;
        Close(confirmed: true);
    }

    public bool DeleteRequested { get; private set; }

    /// The name's attached citations.
    public FactCitationsViewModel? Citations { get; init; }
    public bool HasCitations => Citations is not null;

    public NameInput ToInput()
    {
        var (style, form) = Fields.TypeToStore();
        // If the trimmed text equals the shown form, the raw stored text is kept with its slashes;
        // any edit sends the cleaned typed text. For example, stored "Given /Surname/" shows as
        // "Given Surname": left unchanged it goes back as stored, and edited to "Given Surnam" it
        // goes as typed. A new name's form defaults to "normalized".
        return new NameInput(style, form, Fields.Parts,
            Text.Trim() == _shownText && _storedText is not null ? _storedText : Clean(Text), Existing?.Form ?? "normalized",
            Clean(Language),
            ShowsDate ? Period.ToColumns() : null,
            IsPreferred && !WasPreferred, Citations?.ToInputs());
    }

    /// <summary>
    /// Confirming needs a selected type plus either name parts or non-blank free text.
    /// </summary>
    protected override bool CanConfirm() => Fields.SelectedType is not null && (Fields.HasParts || HasStored(Text));

    private static bool HasStored(string? value) => !string.IsNullOrWhiteSpace(value);
    private static string GedcomNameText(string? text) =>
        string.Join(' ', (text ?? "").Replace("/", " ", StringComparison.Ordinal)
            .Split(' ', StringSplitOptions.RemoveEmptyEntries));
    /// <summary>
    /// Blank or whitespace-only input becomes null, so a cleared box sends null rather than spaces.
    /// </summary>
    private static string? Clean(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
