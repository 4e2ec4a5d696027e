/*
 * Turns a web search address into editable rows, one row per parameter, and writes every row
 * change back into that address. Each row chooses what its parameter sends: nothing, typed text, a
 * mixed value kept as written, or a field with options. ToParameter turns that choice back into a
 * template value. The dialog listens to each row's Changed event and rebuilds Address from all
 * rows, while _writing stops that write from being read back into fresh rows. Typing a new address
 * replaces the rows, and changing the encoding re-encodes them into the address.
 */
using System.Collections.ObjectModel;
using Solnolio.Core.Localization;
using Solnolio.Core.OnlineSearches;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public sealed partial class OnlineSearchFieldRow : ViewModelBase
{
    /// <summary>
    /// Starts true so the change hooks fired while the constructor assigns initial values do not
    /// raise Changed. The constructor clears it once every property is set.
    /// </summary>
    bool _loading = true;
    /// <summary>
    /// Set only for a mixed parameter and null otherwise. The "written" choice returns it
    /// unchanged.
    /// </summary>
    readonly string? _written;

    public OnlineSearchFieldRow(OnlineSearchParameter parameter, string encoding)
    {
        Parameter = parameter;
        Label = OnlineSearchTemplate.Decode(parameter.Name, encoding);

        var token = parameter.Token;
        var choices = new List<OnlineSearchSendChoice>
        {
            new("nothing", Texts.OnlineSearches.SendNothing),
            new("text", Texts.OnlineSearches.SendText),
        };
        choices.AddRange(OnlineSearchFields.All.Select(f => new OnlineSearchSendChoice(f.Key, OnlineSearchFields.Name(f.Key))));
        if (parameter.IsMixed)
        {
            _written = parameter.Value;   // a mixed value, sent back as written
            // Index 2 places the written choice right after "nothing" and "text" and ahead of the
            // field choices.
            choices.Insert(2, new OnlineSearchSendChoice("written", Texts.OnlineSearches.SendAsWritten));
        }
        Choices = choices;
        DateFormats = [.. OnlineSearchFields.OptionsOf(OnlineSearchFieldKind.Date).Select(o => new TreeChoice<string>(o, OnlineSearchFields.OptionName(o)))];
        PlaceParts = [new TreeChoice<string>("", Texts.OnlineSearches.OptionWholePlace),
            .. OnlineSearchFields.OptionsOf(OnlineSearchFieldKind.Place).Select(o => new TreeChoice<string>(o, OnlineSearchFields.OptionName(o)))];

        // What the row shows now: the token's own field, else the written value, text or nothing.
        SelectedChoice = token?.Field is not null ? choices.First(c => c.Id == token.Key)
            : parameter.IsMixed ? choices.First(c => c.Id == "written")
            : string.IsNullOrEmpty(parameter.Value) ? choices[0] : choices[1];
        // Text is filled only for a plain value with no token. It is decoded with the dialog's
        // encoding, so Encode in ToParameter can reverse it.
        Text = token is null && !parameter.IsMixed && parameter.Value is { } value ? OnlineSearchTemplate.Decode(value, encoding) : "";
        FirstWord = token?.Has("first") ?? false;
        Wildcard = token?.Has("wild") ?? false;
        // A token with no date option falls back to "iso". This matches ToParameter, which leaves
        // "iso" out as the default.
        SelectedDateFormat = DateFormats.FirstOrDefault(f => token?.Has(f.Value) ?? false) ?? DateFormats.First(f => f.Value == "iso");
        // The empty "whole place" entry is skipped in the search, since it stands for no option.
        // It is still the fallback.
        SelectedPlacePart = PlaceParts.FirstOrDefault(p => p.Value.Length > 0 && (token?.Has(p.Value) ?? false)) ?? PlaceParts[0];
        // Cleared last, so from now on only user edits raise Changed.
        _loading = false;
    }

    public OnlineSearchParameter Parameter { get; }
    public string Label { get; }
    public IReadOnlyList<OnlineSearchSendChoice> Choices { get; }
    public IReadOnlyList<TreeChoice<string>> DateFormats { get; }
    public IReadOnlyList<TreeChoice<string>> PlaceParts { get; }

    public event EventHandler? Changed;

    /// <summary>
    /// The Is… flags are derived from SelectedChoice, so they are notified with it and the view can
    /// show the controls for the chosen kind.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsText), nameof(IsNameFact), nameof(IsDateFact), nameof(IsPlaceFact))]
    public partial OnlineSearchSendChoice SelectedChoice { get; set; }

    [ObservableProperty] public partial string Text { get; set; } = "";
    [ObservableProperty] public partial bool FirstWord { get; set; }
    [ObservableProperty] public partial bool Wildcard { get; set; }
    [ObservableProperty] public partial TreeChoice<string> SelectedDateFormat { get; set; }
    [ObservableProperty] public partial TreeChoice<string> SelectedPlacePart { get; set; }

    public bool IsText => SelectedChoice.Id == "text";
    public bool IsNameFact => SelectedChoice.Field?.Kind == OnlineSearchFieldKind.Text;
    public bool IsDateFact => SelectedChoice.Field?.Kind == OnlineSearchFieldKind.Date;
    public bool IsPlaceFact => SelectedChoice.Field?.Kind == OnlineSearchFieldKind.Place;

    // The row's current value, written as the parameter's template value.
    public OnlineSearchParameter ToParameter(string encoding)
    {
        var choice = SelectedChoice;
        if (choice.Field is { } field)
        {
            var options = new List<string>();
            switch (field.Kind)
            {
                case OnlineSearchFieldKind.Text:
                    if (FirstWord) options.Add("first");
                    if (Wildcard) options.Add("wild");
                    break;
                case OnlineSearchFieldKind.Date:
                    // "iso" is never written. Reading the token back finds no date option and
                    // selects "iso" again, so a round trip keeps the same choice.
                    if (SelectedDateFormat.Value != "iso") options.Add(SelectedDateFormat.Value);
                    break;
                case OnlineSearchFieldKind.Place:
                    if (SelectedPlacePart.Value.Length > 0) options.Add(SelectedPlacePart.Value);
                    break;
            }
            // The record copy keeps the parameter's other members and replaces only its value.
            return Parameter with { Value = new OnlineSearchToken(field.Key, options).ToString() };
        }
        // For "nothing", a parameter that had no value stays null and one that had a value becomes
        // empty. A bare name is therefore not turned into a name with an empty value.
        return Parameter with
        {
            Value = choice.Id switch
            {
                "text" => OnlineSearchTemplate.Encode(Text, encoding),
                "written" => _written,
                _ => Parameter.Value is null ? null : "",
            }
        };
    }

    /// <summary>
    /// Every property hook funnels through here, so the loading guard covers them all.
    /// </summary>
    void Raise() { if (!_loading) Changed?.Invoke(this, EventArgs.Empty); }
    partial void OnSelectedChoiceChanged(OnlineSearchSendChoice value) => Raise();
    partial void OnTextChanged(string value) => Raise();
    partial void OnFirstWordChanged(bool value) => Raise();
    partial void OnWildcardChanged(bool value) => Raise();
    partial void OnSelectedDateFormatChanged(TreeChoice<string> value) => Raise();
    partial void OnSelectedPlacePartChanged(TreeChoice<string> value) => Raise();
}

/// <summary>The online-search dialog. Adding and editing are one form: a name, an encoding and an
/// address. A web address is read at once and its parameters laid out as rows, every
/// change to which is written back into the address. The rows keep the order the address writes
/// them in.</summary>
public sealed partial class OnlineSearchDialogViewModel : DialogViewModel
{
    /// <summary>
    /// True only while WriteAddress assigns Address. OnAddressChanged then skips rereading, which
    /// would otherwise rebuild the rows in the middle of an edit.
    /// </summary>
    bool _writing;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string SearchName { get; set; }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand)),
     NotifyPropertyChangedFor(nameof(ShowsAddressError), nameof(ShowsNoFields))]
    public partial string Address { get; set; }

    public ObservableCollection<OnlineSearchFieldRow> Fields { get; } = new();
    public bool HasFields => Fields.Count > 0;

    /// <summary>An address is under way, but it is not a web address.</summary>
    public bool ShowsAddressError => !string.IsNullOrWhiteSpace(Address) && !OnlineSearchTemplate.IsWebAddress(Address);

    /// <summary>The address is good, but it has nothing to send, so there is nothing to fill in.</summary>
    public bool ShowsNoFields => OnlineSearchTemplate.IsWebAddress(Address) && Fields.Count == 0;

    /// <summary>
    /// Range(0, 11) yields the margins 0 through 10.
    /// </summary>
    public IReadOnlyList<int> Margins { get; } = Enumerable.Range(0, 11).ToList();
    [ObservableProperty] public partial int YearMargin { get; set; }

    public IReadOnlyList<TreeChoice<string>> Encodings { get; } = new TreeChoice<string>[]
    {
        new("utf-8", Texts.OnlineSearches.EncodingUtf8),
        new("iso-8859-1", Texts.OnlineSearches.EncodingLatin1),
    };
    [ObservableProperty] public partial TreeChoice<string> SelectedEncoding { get; set; }

    public string Help => Texts.OnlineSearches.DialogHelp;

    public OnlineSearchDialogViewModel(OnlineSearch? existing)
    {
        // A missing or unknown encoding falls back to the first entry, utf-8.
        SelectedEncoding = Encodings.FirstOrDefault(e => e.Value == existing?.Encoding) ?? Encodings[0];
        YearMargin = existing?.YearMargin ?? 2;
        SearchName = existing?.Name ?? "";
        // Address is assigned after the encoding, because its change handler builds rows that
        // decode with SelectedEncoding. The earlier encoding change does nothing, since no rows
        // exist yet.
        Address = existing?.Template ?? "";
    }

    public override bool IsResizable => true;
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(SearchName) && OnlineSearchTemplate.IsWebAddress(Address);

    public OnlineSearchInput ToInput() => new(SearchName.Trim(), Address.Trim(), YearMargin, SelectedEncoding.Value);

    void ReadFields()
    {
        // Old rows are unsubscribed first, so discarded rows can no longer rewrite the address.
        foreach (var row in Fields) row.Changed -= OnFieldChanged;
        Fields.Clear();
        if (OnlineSearchTemplate.IsWebAddress(Address))
        {
            // The null check covers a call made before SelectedEncoding has ever been set.
            var encoding = SelectedEncoding?.Value ?? "utf-8";
            foreach (var parameter in OnlineSearchTemplate.Read(Address).Parameters)
            {
                var row = new OnlineSearchFieldRow(parameter, encoding);
                row.Changed += OnFieldChanged;
                Fields.Add(row);
            }
        }
        // HasFields and ShowsNoFields are computed from Fields, not stored, so they are announced
        // by hand once the rows are rebuilt.
        OnPropertyChanged(nameof(HasFields));
        OnPropertyChanged(nameof(ShowsNoFields));
    }

    void OnFieldChanged(object? sender, EventArgs e) => WriteAddress();

    // Read, change, write back: the address keeps the rest of its parts, and its parameters their order.
    void WriteAddress()
    {
        var encoding = SelectedEncoding.Value;
        _writing = true;
        try
        {
            // The current address is read again, so its parts other than the parameters survive.
            // Only the parameter list is swapped for one built from the rows, in row order.
            var address = OnlineSearchTemplate.Read(Address);
            address = address with
            {
                Parameters = new List<OnlineSearchParameter>(Fields.Select(f => f.ToParameter(encoding))),
            };
            // This assignment runs OnAddressChanged, which sees _writing and keeps the rows. The
            // finally block clears the flag even if Write throws.
            Address = OnlineSearchTemplate.Write(address);
        }
        finally
        {
            _writing = false;
        }
    }

    // The address is rewritten from the rows, so it is not read back over them.
    partial void OnAddressChanged(string value) { if (!_writing) ReadFields(); }
    /// <summary>
    /// A new encoding changes how each row's text is encoded, so the address is rewritten from the
    /// rows. With no rows there is nothing to re-encode.
    /// </summary>
    partial void OnSelectedEncodingChanged(TreeChoice<string> value) { if (Fields.Count > 0) WriteAddress(); }
}
