/*
 * Holds one editable date field. Every text change is parsed, and Read turns the result into a
 * preview line, a list of readings for an ambiguous date, or a note for a date in words. The
 * readable estimate for words lives in a nested field of the same type. Text edits, picks and
 * estimate edits all pass through Read, which also drops stale readings. Leave and Normalize
 * rewrite a changed date into its formatted form while remembering what was typed, and ToColumns
 * and ReadDate hand the result back, honoring a picked reading only while the current text still
 * offers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class DateFieldViewModel : ViewModelBase
{
    private readonly DateInputParser _parser;
    private readonly DateFormatter _dates;
    /// <summary>
    /// The text first shown; Changed compares against it, trimmed on both sides.
    /// </summary>
    private readonly string _original;
    private readonly string? _originalPhrase;
    /// <summary>
    /// Returned by ReadDate unchanged as long as the text is untouched.
    /// </summary>
    private readonly GenDate? _stored;
    private readonly bool _normalize;
    /// <summary>
    /// The text as the user wrote it before Normalize rewrote it; any user edit resets it to null.
    /// </summary>
    private string? _typed;
    /// <summary>
    /// True only while Normalize sets Text, so OnTextChanged does not take the rewrite for typing.
    /// </summary>
    private bool _rewriting;
    /// <summary>
    /// Stays false through the constructor, so setting the initial text does not count as typing.
    /// </summary>
    private bool _ready;
    /// <summary>
    /// True from a user edit until Leave; while it is true, a date in words is not newly shown as
    /// words.
    /// </summary>
    private bool _typing;

    public DateFieldViewModel(string? value, string? phrase, DateInputParser? parser = null, DateFormatter? dates = null, bool normalize = false, bool allowEstimate = true)
    {
        _dates = dates ?? new DateFormatter();
        _parser = parser ?? new DateInputParser(new DateInputOptions(_dates.NumericOrder));
        _normalize = normalize;
        _stored = DateWords.IsReadable(value) ? GedcomDateParser.Parse(value).Date : null;
        var words = DateWords.OfStored(value, phrase);
        // Stored words count only when the value also parses to a date: then the words are the
        // starting text and no phrase is marked as replaced. Otherwise the formatted value and
        // phrase are shown, and the phrase is replaceable only when a value exists.
        if (words is not null && _stored is not null)
        {
            _original = words;
            _originalPhrase = null;
        }
        else
        {
            _original = _dates.Format(value, phrase) ?? "";
            _originalPhrase = value is null ? null : phrase;
        }
        if (allowEstimate)
        {
            // Built with allowEstimate false, so nesting stops at one level; it starts from the
            // stored value only when the field holds words, and its Enter just closes it.
            Estimate = new DateFieldViewModel(words is null ? null : value, null, _parser, _dates, normalize, allowEstimate: false)
            {
                Label = Texts.DateField.EstimateLabel,
                Placeholder = Texts.DateField.EstimatePlaceholder,
                Confirm = () => IsEstimateOpen = false
            };
            // Editing or picking in the estimate changes this field's preview, so those two
            // changes rerun Read here.
            Estimate.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName is nameof(Text) or nameof(Picked))
                    Read();
            };
        }
        // Assigned before _ready is set, so the first Read sees _typing false and stored words
        // show at once.
        Text = _original;
        _ready = true;
    }

    /// <summary>An optional label, when the field is used on its own.</summary>
    public string Label { get; init; } = Texts.Common.Date;
    public string Placeholder { get; init; } = Texts.DateField.Placeholder;

    /// <summary>The readable date estimated for a date in words, or null for none.</summary>
    public DateFieldViewModel? Estimate { get; }

    /// <summary>Whether the date is now written in words.</summary>
    [ObservableProperty]
    public partial bool IsWords { get; private set; }

    /// <summary>Whether the words are shown as such, once no longer being typed.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanOpenMark))]
    [NotifyCanExecuteChangedFor(nameof(NextCommand), nameof(PreviousCommand))]
    public partial bool ShowsWords { get; private set; }

    /// <summary>Whether the small phrase button is drawn still lit.</summary>
    [ObservableProperty]
    public partial bool ShowsMark { get; private set; }

    /// <summary>Whether the estimate is shown over the field.</summary>
    [ObservableProperty]
    public partial bool IsEstimateOpen { get; set; }

    /// <summary>
    /// Reads as (ShowsWords and an estimate) or choices: the mark opens either the estimate or the
    /// list of readings.
    /// </summary>
    public bool CanOpenMark => ShowsWords && Estimate is not null || HasChoices;

    /// <summary>Called by Enter, so the screen may confirm or add a row.</summary>
    public Action? Confirm { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(Changed))]
    public partial string Text { get; set; } = "";

    /// <summary>
    /// Surrounding spaces alone do not count as a change.
    /// </summary>
    public bool Changed => Text.Trim() != _original.Trim();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasPreview))]
    public partial string? Preview { get; private set; }

    public bool HasPreview => Preview is not null;

    [ObservableProperty]
    public partial bool PreviewIsWarning { get; private set; }

    /// <summary>Readings of the same typed date, when it can be meant two ways.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasChoices), nameof(CanOpenMark))]
    [NotifyCanExecuteChangedFor(nameof(NextCommand), nameof(PreviousCommand))]
    public partial IReadOnlyList<DateChoice> Choices { get; private set; } = Array.Empty<DateChoice>();

    public bool HasChoices => Choices.Count > 0;

    [ObservableProperty]
    public partial DateChoice? Picked { get; set; }

    /// <summary>The highlighted reading in the opened list.</summary>
    [ObservableProperty]
    public partial DateChoice? Highlighted { get; set; }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(DismissCommand))]
    public partial bool IsChoiceOpen { get; set; }

    [RelayCommand]
    private void Pick(DateChoice? choice)
    {
        if (choice is null)
            return;
        // Setting Picked reruns Read through OnPickedChanged before Normalize rewrites the text
        // into the picked date.
        IsChoiceOpen = false;
        Picked = choice;
        Normalize();
    }

    /// <summary>Enter confirms, by choosing or by adding a row elsewhere.</summary>
    [RelayCommand]
    private void Enter()
    {
        // With the list open and a reading highlighted, Enter only picks it; otherwise typing ends
        // first, so Confirm sees the normalized text.
        if (IsChoiceOpen && Highlighted is { } choice)
        {
            Pick(choice);
            return;
        }
        Leave();
        Confirm?.Invoke();
    }

    /// <summary>Shows the estimate beside the date, or another reading of it.</summary>
    [RelayCommand(CanExecute = nameof(CanOpenMark))]
    private void Next() => Move(1);

    [RelayCommand(CanExecute = nameof(CanOpenMark))]
    private void Previous() => Move(-1);

    /// <summary>Closes the list of readings.</summary>
    [RelayCommand(CanExecute = nameof(IsChoiceOpen))]
    private void Dismiss() => IsChoiceOpen = false;

    [RelayCommand]
    private void OpenMark()
    {
        // The estimate takes precedence over readings; with neither there is nothing to open.
        if (ShowsWords && Estimate is not null)
        {
            IsEstimateOpen = true;
            return;
        }
        if (!HasChoices)
            return;
        // Keeps an existing highlight, else starts at the picked reading, else at the first.
        Highlighted ??= Picked ?? Choices[0];
        IsChoiceOpen = true;
    }

    /// <summary>Opens the list again on an ambiguous date not yet chosen.</summary>
    public void Reopen()
    {
        if (HasChoices && Picked is null)
        {
            Highlighted ??= Choices[0];
            IsChoiceOpen = true;
        }
    }

    private void Move(int step)
    {
        // Without readings the arrows fall back to OpenMark, which may open the estimate.
        if (!HasChoices)
        {
            OpenMark();
            return;
        }
        // The first press only opens the list, without moving the highlight.
        if (!IsChoiceOpen)
        {
            Highlighted ??= Picked ?? Choices[0];
            IsChoiceOpen = true;
            return;
        }
        // Clamped, so the ends do not wrap: with three readings at index 2, a step of +1 stays at
        // 2; a highlight not in the list gives -1, so either step lands on index 0.
        var index = Highlighted is null ? -1 : IndexOf(Highlighted);
        Highlighted = Choices[Math.Clamp(index + step, 0, Choices.Count - 1)];
    }

    private int IndexOf(DateChoice choice)
    {
        for (var i = 0; i < Choices.Count; i++)
            if (Choices[i] == choice)
                return i;
        return -1;
    }

    partial void OnTextChanged(string value)
    {
        // Only user edits after construction reset _typed and start typing; a rewrite by Normalize
        // keeps both.
        if (!_rewriting)
        {
            _typed = null;
            _typing = _ready;
        }
        Read();
    }

    partial void OnPickedChanged(DateChoice? value) => Read();

    /// <summary>Closes the estimate when the words are no longer shown.</summary>
    partial void OnShowsWordsChanged(bool value)
    {
        if (!value)
            IsEstimateOpen = false;
    }

    /// <summary>Rewrites a changed, readable date in its formatted form, keeping what was typed.</summary>
    public void Normalize()
    {
        // Only fields built with normalize on, and only for changed text.
        if (!_normalize || !Changed)
            return;
        // A picked reading wins over parsing the text again.
        var date = Picked?.Date ?? _parser.Parse(Text).Date;
        var text = date is null ? null : _dates.Format(date);
        // Nothing to rewrite if the text does not read as a date or already is its formatted form.
        if (text is null || text == Text.Trim())
            return;
        // Keeps the text from before any earlier rewrite that already stored it.
        _typed ??= Text.Trim();
        // Cleared in finally, so a throwing setter does not leave later edits treated as rewrites.
        _rewriting = true;
        try
        {
            Text = text;
        }
        finally
        {
            _rewriting = false;
        }
        Read();
    }

    public DateColumns? ToColumns()
    {
        // Null means nothing to save: neither the text nor, for words, the estimate changed.
        if (!Changed && !(IsWords && Estimate?.Changed == true))
            return null;
        var parsed = _parser.Parse(Text);
        // A pick counts only while the current text still offers that date, so a pick left from
        // older text is ignored.
        var chosen = Picked is not null && parsed.Candidates.Any(c => c.Date == Picked.Date) ? Picked.Date : parsed.Date;
        // When set, _typed passes the text typed before normalizing rather than the rewritten
        // form.
        if (chosen is not null)
            return DateColumns.FromTyped(chosen, _typed ?? Text);
        // Words with a readable estimate keep both, the estimated date and the words as typed
        if (IsWords && Estimate?.ReadDate() is { } estimated)
            return DateColumns.FromTyped(estimated, Text.Trim());
        // Otherwise the parse result itself is converted.
        return DateColumns.FromInput(parsed);
    }

    public GenDate? ReadDate()
    {
        if (string.IsNullOrWhiteSpace(Text))
            return null;
        // Untouched text returns the stored date without parsing the formatted text again.
        if (!Changed && _stored is not null)
            return _stored;
        var parsed = _parser.Parse(Text);
        if (Picked is { } choice && parsed.Candidates.Any(c => c.Date == choice.Date))
            return choice.Date;
        return parsed.Date;
    }

    /// <summary>The date meant: the estimate when written in words, else the date read.</summary>
    public GenDate? DateMeant() => IsWords ? Estimate?.ReadDate() : ReadDate();

    /// <summary>The research task attached to the field.</summary>
    [ObservableProperty]
    public partial FieldTaskViewModel ResearchTask { get; set; } = FieldTaskViewModel.None;

    /// <summary>Fills in a stored date and leaves the field.</summary>
    public void Fill(DateColumns date)
    {
        Text = _dates.Format(date.Value, date.Phrase) ?? "";
        Leave();
    }

    /// <summary>Ends typing, normalizes the date and reads it again.</summary>
    public void Leave()
    {
        _typing = false;
        Normalize();
        Read();
    }

    private void Read()
    {
        var read = _parser.Parse(Text);
        // Text that is neither empty nor a valid date is treated as words.
        IsWords = !read.IsEmpty && !read.IsValid;
        // While typing, words become shown only if they already were, so a half-typed date does
        // not flash as words; Leave clears _typing and shows them.
        ShowsWords = IsWords && (!_typing || ShowsWords);
        if (IsWords && !ShowsWords)
        {
            Clear();
            Show(null, false);
            return;
        }
        if (IsWords)
        {
            Clear();
            // Unchanged words do not claim to replace the stored phrase.
            var phrase = Changed ? _originalPhrase : null;
            var read2 = Estimate?.ReadDate();
            Show(Estimate is null
                    ? Texts.DateField.NotReadAsDate
                    : read2 is not null
                        ? Replacing(Texts.DateField.WordsWithEstimate(_dates.Format(read2)!), phrase)
                        : Replacing(Texts.DateField.WordsWithoutEstimate, phrase),
                read2 is null, mark: true);
            return;
        }
        // Unchanged or blank text has no reading to preview; blanking a field that had text warns
        // that it will be removed.
        if (!Changed || string.IsNullOrWhiteSpace(Text))
        {
            Clear();
            Show(Changed && _original.Length > 0 ? Texts.DateField.WillBeRemoved : null, false);
            return;
        }
        var readDate = read;
        var phrase2 = _originalPhrase;
        if (readDate.Date is { } date)
        {
            Clear();
            var typed = _typed;
            // When DateColumns.FromTyped would keep the typed text as a phrase, the preview quotes
            // what was typed instead of the formatted date.
            var typedIt = typed is not null && DateColumns.FromTyped(date, typed).Phrase is not null;
            Show(Replacing(typedIt ? Texts.DateField.TypedAs(typed!) : ReadAs(_dates.Format(date), readDate.Candidates[0].Note), phrase2), false);
            return;
        }
        if (readDate.IsAmbiguous)
        {
            var options = readDate.Candidates.Select(c => new DateChoice(c.Date, _dates.Format(c.Date)!, Hint(c.Note))).ToList();
            // Only rebuilt when the readings change, so the open list keeps its highlight
            if (!Choices.Select(c => c.Date).SequenceEqual(options.Select(c => c.Date)))
            {
                Choices = options;
                // New readings drop the old pick and open the list at the first reading.
                Picked = null;
                Highlighted = options[0];
                IsChoiceOpen = true;
            }
            // The preview stays a warning until a reading is picked.
            Show(Replacing(Picked is { } reading
                        ? reading.Hint is { } hint ? Texts.DateField.ReadAsWithHint(reading.Text, hint) : Texts.DateField.ReadAs(reading.Text)
                        : Texts.DateField.Ambiguous,
                    phrase2), Picked is null);
        }
    }

    private void Show(string? preview, bool warning, bool mark = false)
    {
        PreviewIsWarning = warning;
        // The mark stays lit for any warning, and for words even without one.
        ShowsMark = warning || mark;
        Preview = preview;
    }

    private void Clear()
    {
        // Drops the list and any pick, so readings from older text do not linger.
        IsChoiceOpen = false;
        Choices = Array.Empty<DateChoice>();
        Highlighted = null;
        Picked = null;
    }

    /// <summary>
    /// A non-preferred order means the reading used the other order: with day-month-year preferred
    /// the date was read month first, and the reverse.
    /// </summary>
    private string ReadAs(string date, DateParseNote? note) => note switch
    {
        DateParseNote.NonPreferredOrder => _dates.NumericOrder == DateOrder.DayMonthYear
            ? Texts.DateField.ReadAsMonthFirst(date)
            : Texts.DateField.ReadAsDayFirst(date),
        DateParseNote.QuestionMarkAsApproximate => Texts.DateField.ReadAsApproximate(date),
        _ => Texts.DateField.ReadAs(date),
    };

    /// <summary>What is being put in words, when that is there to replace, so the note can say so.</summary>
    private static string Replacing(string sentence, string? phrase) => phrase is null ? sentence : sentence + " " + Texts.DateField.ReplacesPhrase(phrase);

    /// <summary>
    /// Labels a reading in the list by the order it assumed; other notes get no hint.
    /// </summary>
    private static string? Hint(DateParseNote? note) => note switch
    {
        DateParseNote.DayFirst => Texts.DateField.DayFirst,
        DateParseNote.MonthFirst => Texts.DateField.MonthFirst,
        _ => null,
    };
}
