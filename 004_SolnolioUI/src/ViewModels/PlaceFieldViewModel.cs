using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A place field. The person types; we say how we read it, offer places that
/// match, and ask which one was meant where there is more than one answer.
/// </summary>
public sealed partial class PlaceFieldViewModel : ViewModelBase
{
    public string Label { get; init; } = Common.Place;
    public string Placeholder { get; init; } = PlaceField.Placeholder;

    public Action? Confirm { get; set; }

    private readonly PlaceParser? _parser;
    private readonly PlaceFormatter? _formatter;
    private readonly string _original;
    private readonly Func<PlaceContext> _context;
    private readonly bool _isLinked;
    private readonly Task<PlaceCompleter>? _completer;
    private PlaceCompletion? _taken;
    private bool _settingText, _typing, _ready;
    private PlaceParseResult? _result;

    public PlaceFieldViewModel(string? recorded,
        Gazetteer? places = null,
        PlaceFormatter? formatter = null,
        Func<PlaceContext>? context = null,
        bool isLinked = true,
        Task<PlaceCompleter>? completer = null)
    {
        _isLinked = isLinked;
        _completer = completer;
        _parser = places == null ? null : new PlaceParser(places);
        _formatter = formatter ?? (places == null ? null : new PlaceFormatter(places));
        _context = context ?? (() => new PlaceContext());
        _original = recorded ?? "";
        Text = _original;
        _ready = true;
        Read();
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Changed))]
    public partial string Text { get; set; } = "";

    public bool Changed => Text.Trim() != _original.Trim();

    /// <summary>
    /// Whether saving should write this field: when the text changed, or when an
    /// unlinked stored text reads as a place inside a known division.
    /// </summary>
    public bool ShouldWrite
    {
        get
        {
            if (Changed) return true;
            if (_isLinked) return false;
            var reading = ToReading();
            // Same rule as IsKnown: an unlinked stored text is only rewritten when it reads as
            // more than as written and reaches a known division.
            return reading is { IsAsWritten: false }
                && reading.Parts.Any(p => p.Ref?.Division != null);
        }
    }

    /// <summary>
    /// An unlinked stored text is read even before anyone edits it.
    /// </summary>
    private bool ReadsStored => !_isLinked && _original.Trim().Length > 0;

    /// <summary>What we understood. Empty when there is nothing to report.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPreview))]
    public partial string? Preview { get; private set; }

    public bool HasPreview => !string.IsNullOrEmpty(Preview);

    [ObservableProperty]
    public partial bool PreviewIsWarning { get; private set; }

    [ObservableProperty]
    public partial bool ShowsMark { get; private set; }

    // ── Which of the places it could be ─────────────────────────────────

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasChoices))]
    [NotifyCanExecuteChangedFor(nameof(NextCommand), nameof(PreviousCommand))]
    public partial IReadOnlyList<PlaceChoice> Choices { get; private set; } =
        Array.Empty<PlaceChoice>();

    public bool HasChoices => Choices.Count > 0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSuggestions))]
    [NotifyCanExecuteChangedFor(nameof(NextCommand), nameof(PreviousCommand))]
    public partial IReadOnlyList<PlaceCompletionRow> Suggestions { get; private set; } =
        Array.Empty<PlaceCompletionRow>();

    public bool HasSuggestions => Suggestions.Count > 0;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(TakeMarkedCommand))]
    public partial PlaceCompletionRow? HighlightedSuggestion { get; set; }

    /// <summary>
    /// Whether the list is down, as distinct from whether it has anything to say.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DismissCommand),
        nameof(TakeMarkedCommand), nameof(NextCommand), nameof(PreviousCommand))]
    public partial bool IsSuggestionOpen { get; set; }

    public event EventHandler? SuggestionTaken;

    [ObservableProperty]
    public partial PlaceChoice? Picked { get; set; }

    [ObservableProperty]
    public partial PlaceChoice? Highlighted { get; set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DismissCommand))]
    public partial bool IsChoiceOpen { get; set; }

    /// <summary>The suggestion taken, as long as the box still shows its text.</summary>
    private PlaceCompletion? Taken =>
        _taken is { } taken && Text.Trim() == taken.Text ? taken : null;

    /// <summary>
    /// Suggestions only come once the completer has finished loading; until then, and if loading
    /// failed, nothing is offered.
    /// </summary>
    private PlaceCompleter? Completer =>
        _completer is { IsCompletedSuccessfully: true } completer ? completer.Result : null;

    /// <summary>The reading saving would write, or null when there is none.</summary>
    public PlaceReading? ToReading()
    {
        if (_parser == null || string.IsNullOrWhiteSpace(Text)) return null;
        // A taken suggestion outranks parsing, but only while the box still shows its exact text;
        // any edit makes Taken null again.
        if (Taken is { } taken) return taken.Reading;
        var result = Parse();
        var picked = Picked;
        // A pick only counts while the current parse still offers that reading; once the text
        // reads differently, the old pick is ignored.
        if (picked != null && result.Readings.Any(r => r.SamePlacesAs(picked.Reading)))
            return picked.Reading;
        if (!result.IsAmbiguous) return result.Best;
        // An ambiguous text with nothing picked falls back to the last reading, not to Best.
        return result.Readings[^1];
    }

    /// <summary>The text to look this place up by, and its country when known.</summary>
    public (string, string?)? LookupTarget()
    {
        if (string.IsNullOrWhiteSpace(Text)) return null;
        var reading = ToReading();
        var shown = reading != null && _formatter != null
            ? _formatter.Modern(reading).Text
            : Text.Trim();
        // An empty modern name falls back to what was typed.
        var text = shown.Length > 0 ? shown : Text.Trim();
        // The country comes from the innermost-last linked part, e.g. the country of the last part
        // that has a Ref.
        var country = reading?.Parts.LastOrDefault(p => p.Ref != null)?.Ref?.Country;
        return (text, country);
    }

    /// <summary>Whether the field holds a place we know.</summary>
    public bool IsKnown()
    {
        if (string.IsNullOrWhiteSpace(Text)) return false;
        // An unedited linked field is known without parsing, even when no gazetteer was given.
        if (!Changed && _isLinked) return true;
        if (Taken != null) return true;
        var reading = ToReading();
        return reading is { IsAsWritten: false }
            && reading.Parts.Any(p => p.Ref?.Division != null);
    }

    [ObservableProperty]
    public partial FieldTaskViewModel ResearchTask { get; set; } = FieldTaskViewModel.None;

    /// <summary>Puts text in the box as if it had been typed and left.</summary>
    public void Fill(string text)
    {
        SetText(text);
        Leave();
    }

    public void Leave()
    {
        _typing = false;
        IsSuggestionOpen = false;
        Read();
    }

    /// <summary>The date the place belongs to changed: read it again for that date.</summary>
    public void DateChanged()
    {
        // The cached parse depends on the date context, so it has to go before anything reads
        // again.
        _result = null;
        // A taken suggestion is re-resolved for the new date; if its text changes, SetText raises
        // OnTextChanged, which reads again, so Read here would run twice.
        if (Taken is { } taken && Completer?.Again(taken, _context()) is { } again)
        {
            _taken = again;
            if (again.Text != Text.Trim())
            {
                SetText(again.Text);
                return;
            }
        }
        Read();
    }

    /// <summary>
    /// Closes the lists and keeps the text.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanDismiss))]
    private void Dismiss()
    {
        IsChoiceOpen = false;
        IsSuggestionOpen = false;
    }

    private bool CanDismiss() => IsChoiceOpen || IsSuggestionOpen;

    /// <summary>
    /// Takes what is suggested: the box shows its name and we keep what was
    /// chosen against the text it came from, so saving can write this place
    /// instead of working one out all over again.
    /// </summary>
    [RelayCommand]
    private void Take(PlaceCompletionRow? row)
    {
        if (row == null) return;

        IsSuggestionOpen = false;
        Suggestions = Array.Empty<PlaceCompletionRow>();
        HighlightedSuggestion = null;
        // The suggestion is stored before SetText so that the Read raised by the text change
        // already sees it as Taken.
        _taken = row.Suggestion;
        SetText(row.Suggestion.Text);
        SuggestionTaken?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand(CanExecute = nameof(CanTakeMarked))]
    private void TakeMarked() => Take(HighlightedSuggestion);

    private bool CanTakeMarked() => IsSuggestionOpen && HighlightedSuggestion != null;

    // ── Up and down ──────────────────────────────────────────────────────

    [RelayCommand(CanExecute = nameof(CanMove))]
    private void Next() => Move(1);

    [RelayCommand(CanExecute = nameof(CanMove))]
    private void Previous() => Move(-1);

    private bool CanMove() => HasChoices || HasSuggestions;

    [RelayCommand]
    private void Enter()
    {
        // A row they are pointing at wins.
        if (IsSuggestionOpen && HighlightedSuggestion != null)
        {
            Take(HighlightedSuggestion);
            return;
        }
        if (IsChoiceOpen && Highlighted != null)
        {
            Pick(Highlighted);
            return;
        }
        Leave();
        Confirm?.Invoke();
    }

    [RelayCommand]
    private void Pick(PlaceChoice? choice)
    {
        if (choice == null) return;
        IsChoiceOpen = false;
        Picked = choice;
    }

    [RelayCommand]
    private void OpenMark()
    {
        if (!HasChoices) return;
        // Begin at the place already picked rather than the first of the list.
        Highlighted ??= Picked ?? Choices[0];
        IsChoiceOpen = true;
    }

    private void Move(int step)
    {
        // Down reaches what is offered.
        if (IsSuggestionOpen || (!HasChoices && HasSuggestions))
        {
            if (!IsSuggestionOpen)
            {
                // Opening does not move the highlight.
                HighlightedSuggestion ??= Suggestions[0];
                IsSuggestionOpen = true;
                return;
            }
            // Index -1 for no highlight makes Next land on the first row and Previous clamp to it
            // as well.
            var sIndex = HighlightedSuggestion is { } s ? Suggestions.ToList().IndexOf(s) : -1;
            HighlightedSuggestion = Suggestions[
                Math.Clamp(sIndex + step, 0, Suggestions.Count - 1)];
            return;
        }
        if (!IsChoiceOpen)
        {
            OpenMark();
            return;
        }
        var index = Highlighted is { } h ? Choices.ToList().IndexOf(h) : -1;
        // Clamping stops at either end rather than wrapping, e.g. Next on the last of three
        // choices stays on index 2.
        Highlighted = Choices[Math.Clamp(index + step, 0, Choices.Count - 1)];
    }

    private void Suggest()
    {
        // Once a suggestion is taken, further typing that keeps its text offers nothing new.
        var suggestions = Taken != null || Completer == null
            ? Array.Empty<PlaceCompletion>()
            : Completer.Suggest(Text, _context());
        var rows = new List<PlaceCompletionRow>();
        rows.AddRange(suggestions.Select(s => new PlaceCompletionRow(
            s,
            s.Text,
            s.Today == s.Text ? null : PlaceField.Today(s.Today))));
        Suggestions = rows;
        HighlightedSuggestion = Suggestions.Count > 0 ? Suggestions[0] : null;
        IsSuggestionOpen = Suggestions.Count > 0;
        // Only one list is open at a time; open suggestions close the choice list.
        if (IsSuggestionOpen) IsChoiceOpen = false;
    }

    // ── What was chosen ──────────────────────────────────────────────────

    /// <summary>Set it without it counting as typing.</summary>
    private void SetText(string text)
    {
        _settingText = true;
        // The flag is reset in finally so an exception from a change handler cannot leave later
        // typing treated as programmatic.
        try { Text = text; }
        finally { _settingText = false; }
    }

    /// <summary>
    /// The parse is cached until the text or date changes; callers must have checked _parser, since
    /// the null-forgiving access throws otherwise.
    /// </summary>
    private PlaceParseResult Parse() => _result ??= _parser!.Parse(Text, _context());

    partial void OnTextChanged(string value)
    {
        _result = null;
        if (_settingText)
        {
            Read();
            return;
        }
        // The first change raised while loading is the stored text, not a person.
        _typing = _ready;
        // _typing stays false for the assignment made in the constructor because _ready is set
        // only after it, so loading neither opens suggestions nor counts as the person typing.
        Read();
        if (_typing) Suggest();
    }

    partial void OnPickedChanged(PlaceChoice? value) => Read();

    // ── Reading ──────────────────────────────────────────────────────────

    private void Read()
    {
        // Nothing is reported for an unedited linked field or for blank text; clearing a stored
        // value says it will be removed, and an all-blank original never shows that line.
        if ((!Changed && !ReadsStored) || string.IsNullOrWhiteSpace(Text))
        {
            Clear();
            Show(Changed && _original.Length > 0 ? PlaceField.WillBeRemoved : null,
                warning: false);
            return;
        }
        if (_parser == null || _formatter == null)
        {
            Clear();
            Show(null, false);
            return;
        }

        // Something they chose from the suggestions: say where we'll file it.
        if (Taken is { } taken)
        {
            Clear();
            Show(taken.PlaceId == null ? PlaceField.ReadAs(taken.Today) : PlaceField.InTree(taken.Today),
                warning: false);
            return;
        }
        var result = Parse();
        // Several readings: say so where the person is looking.
        if (result.IsAmbiguous)
        {
            var choices = result.Readings.Select(Choice).ToList();
            // Same list, something chosen already: keep it.
            if (!Choices.Select(c => c.Reading)
                    .SequenceEqual(choices.Select(c => c.Reading),
                        ReadingComparer.Instance))
            {
                Choices = choices;
                Picked = null;
                // The mark begins at the first reading; it chooses nothing.
                Highlighted = choices[0];
            }
            if (Picked is { } chosen)
            {
                // Say what will be saved.
                Show(chosen.Reading is { IsLinked: true, IsAsWritten: false }
                    ? Assumed(PlaceField.ReadAs(_formatter.Modern(chosen.Reading).Text), chosen.Reading)
                    : PlaceField.KeptNotLinked, warning: false, mark: true);
                return;
            }
            // While typing, ambiguity is a quiet note; once they leave the box it becomes a
            // warning with the mark shown.
            Show(PlaceField.Ambiguous, warning: !_typing, mark: !_typing);
            return;
        }

        Clear();
        var reading = result.Best;
        // The mark flags an untouched stored text that the gazetteer reads differently than
        // written.
        var mark = !Changed && ReadsStored && !reading.IsAsWritten;

        if (!reading.IsAsWritten && reading.Parts.Any(p => p.Ref?.Division != null))
        {
            Show(Assumed(Changed
                    ? PlaceField.ReadAs(_formatter.Modern(reading).Text)
                    : PlaceField.NotLinkedYet(_formatter.Modern(reading).Text), reading),
                warning: false, mark: mark);
        }
        else if (!reading.IsLinked)
        {
            Show(PlaceField.KeptNoMatch, warning: false, mark: mark);
        }
        else
        {
            var parts = _formatter.Modern(reading).Parts;
            // The last modern part is the country, e.g. parts ["Oslo", "Norway"] give "Norway";
            // this assumes a linked reading has at least one part.
            Show(PlaceField.KeptInCountry(parts[^1]), warning: false, mark: mark);
        }
    }

    private PlaceChoice Choice(PlaceReading reading)
    {
        // As written: offer what they typed with the hint that explains it.
        if (reading.IsAsWritten)
            return new PlaceChoice(reading, Text.Trim(), PlaceField.AsWrittenHint);
        // Choice is only called after Read has checked that _formatter is set.
        var shown = _formatter.Latest(reading).Text;
        // The modern name goes beside it when it differs.
        var today = PlaceField.Today(_formatter.Modern(reading).Text);
        return new PlaceChoice(reading, shown,
            _formatter.Modern(reading).Text == shown ? null : today);
    }

    private static string Assumed(string sentence, PlaceReading reading)
        => reading.CountryAssumed
            ? sentence + " " + PlaceField.CountryAssumed(reading.Parts[^1].Name)
            : sentence;

    private void Show(string? preview, bool warning, bool mark = false)
    {
        PreviewIsWarning = warning;
        // A warning always shows the mark; mark alone can show it without a warning.
        ShowsMark = warning | mark;
        Preview = preview;
    }

    private void Clear()
    {
        IsChoiceOpen = false;
        Choices = Array.Empty<PlaceChoice>();
        Highlighted = null;
        Picked = null;
    }

    private sealed class ReadingComparer : IEqualityComparer<PlaceReading>
    {
        public static ReadingComparer Instance { get; } = new();

        public bool Equals(PlaceReading? x, PlaceReading? y)
            => x != null && y != null && x.SamePlacesAs(y);

        /// <summary>
        /// Readings that name the same places are assumed to have the same number of parts; the
        /// hash only has to agree with Equals, so a coarse count is enough.
        /// </summary>
        public int GetHashCode(PlaceReading obj) => obj.Parts.Count;
    }
}
