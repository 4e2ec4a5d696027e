using Solnolio.Core;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels
{
    /// <summary>
    /// The new-person dialog's own fields. The name block, the date and place widgets,
    /// the sex choice, and the confirmation live on PersonFieldsDialogViewModel, so
    /// editing a person does not repeat them.
    /// </summary>
    public sealed partial class NewPersonDialogViewModel : PersonFieldsDialogViewModel
    {
        private readonly Task<GivenNameSexes>? _nameSexes;
        private readonly Func<GenDate?> _eventDate;
        private readonly DateFormatter _dates;

        // Once the sex is chosen by hand, a guess does not overwrite it.
        private bool _sexChosen;
        private bool _settingGuess;

        /// <param name="typed">what was typed in the search that asked for a new person; the
        /// name starts from it.</param>
        /// <param name="nameSexes">the open tree's given-name sexes, so the dialog can guess the
        /// sex from a first name (null when there is no tree; loading it must not delay the
        /// dialog itself).</param>
        /// <param name="eventDate">the event's date an age is counted back from (null when
        /// there is none).</param>
        /// <param name="bornAs">the choice selected at first, a birth date or an age.</param>
        /// <param name="defaultCountry">the tree's default country, where the place search
        /// starts.</param>
        /// <param name="dates">formats dates as the tree shows them.</param>
        public NewPersonDialogViewModel(
            string typed,
            Task<GivenNameSexes>? nameSexes,
            Func<GenDate?>? eventDate,
            BornAs bornAs,
            DateInputParser? parser,
            DateFormatter dates,
            bool normalizeDates,
            Gazetteer? places,
            PlaceFormatter? placeFormatter,
            string defaultCountry,
            Task<PlaceCompleter>? placeCompleter)
            : base("U", null, null)
        {
            _nameSexes = nameSexes;
            // Without an event date the function returns null, so the age help warns that there is
            // no date instead of failing.
            _eventDate = eventDate ?? (() => null);
            _dates = dates;

            Name = new NameFieldsViewModel(null, true) { Confirm = Submit };
            if (!string.IsNullOrWhiteSpace(typed)) Name.Fill(NameParts.ParseDisplayName(typed));

            // Confirm is off while the name has nothing to tell it by.
            Name.PropertyChanged += (_, e) =>
            {
                // Preview changes whenever the name changes, so it is the one signal used both to
                // re-check Confirm and to try a guess.
                if (e.PropertyName == nameof(NameFieldsViewModel.Preview))
                {
                    ConfirmCommand.NotifyCanExecuteChanged();

                    // A just-chosen name can answer with its sex.
                    _ = GuessSexAsync();
                }
            };

            BornChoices = [new(BornAs.Date, Texts.Events.BornAsDate), new(BornAs.Age, Texts.Events.BornAsAge)];

            // SelectedBornAs is set before BirthPlace and Birth are built.
            SelectedBornAs = BornChoices.First(c => c.Value == bornAs);

            // The context is read lazily, so the place search always uses the birth date as it
            // stands at that moment, typed or worked back from an age.
            BirthPlace = new PlaceFieldViewModel(null, places, placeFormatter,
                () => new PlaceContext(BirthDate()?.MinKey, BirthDate()?.MaxKey, defaultCountry),
                completer: placeCompleter)
            {
                Confirm = Submit,
            };

            Birth = new DateFieldViewModel(null, null, parser, dates, normalizeDates) { Confirm = Submit };

            // Only a change to the typed text or the picked date can move the birth date the place
            // search uses.
            Birth.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName is "Text" or "Picked")
                {
                    BirthPlace.DateChanged();
                }
            };
        }

        /// <summary>The shared name block.</summary>
        public NameFieldsViewModel Name { get; }

        /// <summary>How one is born - a person's birth date or his age.</summary>
        public IReadOnlyList<TreeChoice<BornAs>> BornChoices { get; }

        /// <summary>How one is born - a person's birth date or his age. The list is
        /// BornChoices.</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(
            nameof(ShowsBirthDate), nameof(ShowsAge),
            nameof(AgeHelp), nameof(HasAgeHelp), nameof(AgeHelpIsWarning))]
        public partial TreeChoice<BornAs> SelectedBornAs { get; set; }

        public bool ShowsBirthDate => SelectedBornAs.Value == BornAs.Date;
        public bool ShowsAge => SelectedBornAs.Value == BornAs.Age;

        /// <summary>The person's birth date - as much as one knows of it.</summary>
        public DateFieldViewModel Birth { get; }

        /// <summary>The age, as recorded (RecordedAge.Parse).</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(AgeHelp), nameof(HasAgeHelp), nameof(AgeHelpIsWarning))]
        public partial string? Age { get; set; }

        /// <summary>What the age says, under the field: the birth date worked back from the
        /// event's date, or why none can be.</summary>
        public string? AgeHelp
        {
            get
            {
                var (text, _) = AgeState();
                return text;
            }
        }

        /// <summary>The age help shows only while it says something.</summary>
        public bool HasAgeHelp => AgeHelp is not null;

        /// <summary>True when the age help is a warning: the age is not read, there is no
        /// date to work back from, or the age does not fit it.</summary>
        public bool AgeHelpIsWarning => AgeState().IsWarning;

        /// <summary>
        /// The checks run in order, and the first one that applies decides the message: no age, an
        /// unreadable age, no event date, then an age that does not fit the date.
        /// </summary>
        private (string? Text, bool IsWarning) AgeState()
        {
            if (!ShowsAge || string.IsNullOrWhiteSpace(Age))
                return (null, false);
            if (RecordedAge.Parse(Age) is not { } age)
                return (Texts.Events.AgeNotRead, true);

            // An age is worked back from the event's date; without one there is
            // nothing to read it against.
            if (_eventDate() is not { } date)
                return (Texts.Events.AgeNeedsDate, true);

            // CalculatedBirth returns null when the age cannot be counted back from the date; that
            // case is shown as a warning.
            return DateCalculator.CalculatedBirth(date, age) is not { } birth
                ? (Texts.Events.AgeDoesNotFit, true)
                : (Texts.Events.AgeGivesBirth(Format(birth), Format(date)), false);
        }

        /// <summary>The person's birth place.</summary>
        public PlaceFieldViewModel BirthPlace { get; }

        /// <summary>The birth date the person is meant to have, for the place search's
        /// context: what was typed, or the date an age is worked back to
        /// (DateCalculator.CalculatedBirth). Null while there is none.</summary>
        private GenDate? BirthDate()
        {
            // An invalid date counts as no date, so the place search is never narrowed by text it
            // could not read.
            if (!ShowsAge)
                return Birth.ReadDate() is { IsValid: true } given ? given : null;

            if (RecordedAge.Parse(Age) is not { } age || _eventDate() is not { } eventDate)
                return null;

            return DateCalculator.CalculatedBirth(eventDate, age);
        }

        /// <summary>The age as written, trimmed, and null when none is.</summary>
        public string? AgeAsWritten => ShowsAge && !string.IsNullOrWhiteSpace(Age)
            ? Age.Trim()
            : null;

        /// <summary>The born line - the date as the tree shows it, or the age as
        /// written.</summary>
        public string? BirthShown
        {
            get
            {
                if (!ShowsAge)
                {
                    // A date that cannot be read is shown as it was typed.
                    var date = Birth.ReadDate();
                    // Unreadable text is kept trimmed rather than dropped, so nothing the user
                    // typed is lost from the born line.
                    if (date is not { IsValid: true })
                        return string.IsNullOrWhiteSpace(Birth.Text) ? null : Birth.Text.Trim();
                    return Format(date);
                }

                return AgeAsWritten;
            }
        }

        private string Format(GenDate date) => _dates.Format(date);

        /// <summary>True while the sex is a guess from the first name, shown beside the
        /// choice.</summary>
        [ObservableProperty]
        public partial bool SexIsGuessed { get; private set; }

        // The Born step records no death and keeps its date as columns.
        protected override bool HasDeath => false;
        protected override int? BirthSort => null;

        /// <summary>
        /// This can run while the constructor assigns SelectedBornAs, before BirthPlace exists,
        /// hence the null check.
        /// </summary>
        partial void OnSelectedBornAsChanged(TreeChoice<BornAs> value) => BirthPlace?.DateChanged();

        /// <summary>
        /// A new age moves the worked-back birth date, so the place search has to re-read its
        /// context.
        /// </summary>
        partial void OnAgeChanged(string? value) => BirthPlace.DateChanged();

        /// <summary>
        /// Any sex change made outside ApplyGuess counts as a hand choice, so from then on a guess
        /// never overwrites it.
        /// </summary>
        protected override void SexChanged()
        {
            if (!_settingGuess)
            {
                _sexChosen = true;
                SexIsGuessed = false;
            }
        }

        public async Task GuessSexAsync()
        {
            if (_nameSexes is null || _sexChosen)
                return;

            var given = Name.Parts.Given;
            // A task that has already finished is read without awaiting, so the guess lands in the
            // same pass as the name change.
            if (_nameSexes.IsCompletedSuccessfully)
                ApplyGuess(given, _nameSexes.Result.Guess(given));
            else
            {
                try
                {
                    // The given name is captured before the await, so a guess that arrives after
                    // the name has changed is dropped by ApplyGuess.
                    var guess = given;
                    ApplyGuess(guess, (await _nameSexes).Guess(given));
                }
                catch (Exception ex) when (ex is InvalidOperationException or IOException)
                {
                    // The given-name sexes could not be read; the sex simply stays unguessed.
                }
            }
        }

        private void ApplyGuess(string given, string guess)
        {
            // The check is repeated here because a hand choice or a new given name can arrive
            // while the name sexes are still loading.
            if (_sexChosen || Name.Parts.Given != given)
                return;

            // The flag lets SexChanged tell this assignment apart from a hand choice, so the guess
            // does not lock out later guesses.
            _settingGuess = true;
            try
            {
                SelectedSex = SexChoices.First(c => c.Value == guess);
            }
            finally
            {
                _settingGuess = false;
            }

            // A guess of "U" leaves the choice unmarked, so no guess note is shown beside it.
            SexIsGuessed = guess != "U";
        }

        /// <summary>Confirmation is off until the name has parts.</summary>
        protected override bool CanConfirm() => Name.HasParts;

        /// <summary>Shift+Return of the name fields is what the OK button means.</summary>
        private void Submit()
        {
            // The guard stops Shift+Return from confirming while the name has no parts.
            if (ConfirmCommand.CanExecute(null))
                ConfirmCommand.Execute(null);
        }

        /// <summary>The person asked for.</summary>
        public PersonInput ToInput()
        {
            var (nameType, culture) = Name.TypeToStore();
            // Birth columns are stored only in date mode; an age is kept as written and is not
            // stored as a date.
            var birthColumns = ShowsBirthDate && !string.IsNullOrWhiteSpace(Birth.Text)
                ? Birth.ToColumns()
                : null;

            var birthPlace = string.IsNullOrWhiteSpace(BirthPlace.Text) ? null : BirthPlace.Text.Trim();

            // A birth event is created only when it has a date or a place; with neither, the
            // person is saved with no birth event.
            IReadOnlyList<EventInput>? born = birthColumns is not null || birthPlace is not null
                ? [new EventInput(
                    "BIRT", null, true, null, null, null,
                    birthColumns, birthPlace is not null, birthPlace,
                    null, null, null, null, null, null,
                    birthPlace is null ? null : BirthPlace.ToReading(),
                    null, null, null, null)]
                : null;

            return new PersonInput(
                SelectedSex.Value,
                null,
                new NameInput(nameType, culture, Name.Parts, null, "normalized", null, null, true, null),
                born,
                null,
                null);
        }
    }
}
