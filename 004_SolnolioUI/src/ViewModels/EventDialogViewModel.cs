using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Adding or editing one event or fact of the person being edited. Types are listed from the
/// record's own table rather than from a hard-coded set, so whatever it declares - including an
/// attribute such as nationality or occupation - is what is offered. The participant block
/// follows the declared social arrangement: one line for an individual event, a partner for a
/// couple one, and any number of principals for a group one.
/// </summary>
public sealed partial class EventDialogViewModel : DialogViewModel
{
    private readonly bool _originalNotHappened;
    private readonly ParticipantPerson _self;
    private readonly EventParticipantRow _selfRow;
    private readonly IReadOnlyList<RoleTypeRecord> _roles;
    private ParticipantPerson? _newPartner;
    private bool _othersChanged;
    private bool _rolesConverted;
    private readonly Func<Task<GivenNameSexes>>? _learnNameSexes;
    private Task<GivenNameSexes>? _nameSexes;
    private readonly DateInputParser _parser;
    private readonly DateFormatter _dates;
    private readonly bool _normalizeDates;
    private readonly Gazetteer? _places;
    private readonly PlaceFormatter? _placeFormatter;
    // The project's own country, used when reading places.
    private readonly string _defaultCountry;
    private readonly Task<PlaceCompleter>? _placeCompleter;
    private BornAs _bornAs;
    private readonly Func<DialogViewModel, Task<bool>>? _showNested;
    private readonly FactCitationsViewModel? _citations;
    private readonly FieldTasks? _fieldTasks;
    private readonly LifeWindow? _life;
    private readonly List<EventParticipantRow> _others = [];

    public EventDialogViewModel(
        IReadOnlyList<EventTypeRecord> types,
        IReadOnlyList<RoleTypeRecord> roles,
        ParticipantPerson self,
        PersonEventRecord? existing = null,
        Func<Task<GivenNameSexes>>? learnNameSexes = null,
        DateInputParser? parser = null,
        DateFormatter? dates = null,
        bool normalizeDates = false,
        Gazetteer? places = null,
        PlaceFormatter? placeFormatter = null,
        string defaultCountry = "",
        Task<PlaceCompleter>? placeCompleter = null,
        Func<Action<PersonOption>, PersonSearchViewModel>? personSearch = null,
        IReadOnlyDictionary<string, int>? typeUses = null)
    {
        _originalNotHappened = existing is { Occurred: false };
        _self = self;
        _selfRow = new(ParticipantKind.Self, self, false, static _ => { }, static () => { }, existing?.Role, existing?.Position);
        _roles = roles;
        _learnNameSexes = learnNameSexes;
        _dates = dates ?? new DateFormatter();
        _parser = parser ?? new DateInputParser(new DateInputOptions(_dates.NumericOrder));
        _normalizeDates = normalizeDates;
        _places = places;
        _placeFormatter = placeFormatter;
        _defaultCountry = defaultCountry;
        _placeCompleter = placeCompleter;
        Existing = existing;
        Date = new(existing?.DateValue, existing?.DatePhrase, _parser, _dates, normalizeDates);
        Types = [.. types.Select(t => new EventTypeChoice(t, t.Name))];
        TypeMenu = new EventTypeMenu(EventTypeMenuItem.Build(Types, typeUses), c => SelectedType = c);
        Partners = self.Partners;
        // The place is read in the time the date gives, in the project's own country when it
        // names none.
        Place = new PlaceFieldViewModel(existing?.PlaceRecorded ?? existing?.Place, places, placeFormatter,
            () => Date.ReadDate() is { } d ? new PlaceContext(d.MinKey, d.MaxKey, defaultCountry) : new PlaceContext(null, null, defaultCountry),
            existing?.Place is not null, placeCompleter);
        Place.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(PlaceFieldViewModel.Text)) return;
            OnPropertyChanged(nameof(Latitude));
            OnPropertyChanged(nameof(Longitude));
            OnPropertyChanged(nameof(CoordinatesHelp));
            LookUpCoordinatesCommand.NotifyCanExecuteChanged();
        };
        Date.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(DateFieldViewModel.Text)) SuggestSources(); };
        ParticipantSearch = personSearch?.Invoke(OnPersonPicked);
        Value = existing?.Value ?? "";
        Descriptor = existing?.Descriptor ?? "";
        PlaceDetail = existing?.PlaceDetail ?? "";
        Age = existing?.Age ?? "";
        Cause = existing?.Cause ?? "";
        Description = existing?.Description ?? "";
        DidNotHappen = _originalNotHappened;
        // The other principals of a group event, and everyone else taking part, as stored.
        foreach (var p in existing?.Principals?.Where(p => p.Id != self.Id) ?? [])
            _others.Add(OtherRow(new(p.Id, PersonText.Name(p.Name), null, null, p.Name), "_PRIN"));
        foreach (var p in existing?.OtherParticipants ?? [])
            _others.Add(new(ParticipantKind.Other, new(p.Id, PersonText.Name(p.Name), null, null, p.Name),
                true, RemoveParticipant, OnRoleChosen));
        SelectedType = Types.FirstOrDefault(t => t.Type.Code == existing?.Type);
        RebuildParticipants();
    }

    /// <summary>The event being edited, or null when this record is new.</summary>
    public PersonEventRecord? Existing { get; }

    public bool IsEdit => Existing is not null;
    public DateFieldViewModel Date { get; }
    public override bool IsResizable => true;
    public IReadOnlyList<EventTypeChoice> Types { get; }
    public EventTypeMenu TypeMenu { get; }
    public IReadOnlyList<PartnerChoice> Partners { get; }
    public bool DeleteRequested { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsCouple), nameof(ShowsValue),
        nameof(ValueLabel), nameof(DescriptorLabel), nameof(ShowsDescriptor), nameof(ShowsAge),
        nameof(ShowsNotHappened), nameof(ParticipationText), nameof(CanAddParticipants)),
     NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial EventTypeChoice? SelectedType { get; set; }

    public bool IsCouple => SelectedType?.Type.IsCouple ?? false;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial PartnerChoice? SelectedPartner { get; set; }

    public ObservableCollection<EventParticipantRow> Participants { get; } = [];
    public PersonSearchViewModel? ParticipantSearch { get; }

    public bool NeedsPartner => IsCouple && !IsEdit && !HasPartner;
    private bool HasPartner => SelectedPartner is not null || _newPartner is not null;
    public bool ShowsPartnerChoice => NeedsPartner && Partners.Count > 0;
    public bool CanAddParticipants => ParticipantSearch is not null
        && SelectedType?.Type is { IsIndividual: false };

    public string ParticipationText => SelectedType?.Type switch
    {
        null => "",
        { IsIndividual: true } => Texts.Events.IndividualEvent,
        { IsCouple: true } => Texts.Events.CoupleEvent,
        { IsGroup: true } => Texts.Events.SeveralPrincipals,
        _ => Texts.Events.OnePrincipal,
    };

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasParticipationHelp))]
    public partial string? ParticipationHelp { get; private set; }

    public bool HasParticipationHelp => ParticipationHelp is not null;

    [ObservableProperty] public partial bool ParticipationHelpIsWarning { get; private set; }

    partial void OnSelectedTypeChanged(EventTypeChoice? value)
    {
        TypeMenu.Show(value);
        RebuildParticipants();
        SuggestSources();
        RefreshFieldTasks();
    }

    partial void OnSelectedPartnerChanged(PartnerChoice? value)
    {
        // Picking a known couple drops any person held aside, so the two partner sources never
        // both hold.
        if (value is not null) _newPartner = null;
        RebuildParticipants();
    }

    [ObservableProperty]
    public partial string Value { get; set; }

    partial void OnValueChanged(string value)
    {
        OnPropertyChanged(nameof(ShowsValue));
        ValueResearchTask?.Refresh();
    }

    /// <summary>An attribute's value is what the entry is about; otherwise the value line shows
    /// only when one is already there.</summary>
    public bool ShowsValue => SelectedType?.Type.IsAttribute == true || Value.Length > 0;

    public string ValueLabel => SelectedType?.Type.IsAttribute == true
        ? SelectedType.Name
        : Texts.Events.Value;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Descriptor { get; set; }

    public string DescriptorLabel => SelectedType?.Type.NeedsDescriptor == true
        ? Texts.Events.WhatKind
        : Texts.Events.KindOptional;

    public bool ShowsDescriptor => SelectedType?.Type.NeedsDescriptor == true
        || HasStored(Existing?.Descriptor);

    /// <summary>Where the event happened.</summary>
    public PlaceFieldViewModel Place { get; }

    /// <summary>Whether saving will write the place.</summary>
    private bool PlaceChanged => Place.ShouldWrite;

    /// <summary>Whether the event being edited is linked to a place.</summary>
    private bool HasLinkedPlace => Existing?.Place is not null;

    /// <summary>
    /// The coordinates to show, as text: those looked up in this form, else, while the place is
    /// unchanged, those of the place already on the event. Once the place changes the stored
    /// coordinates no longer apply, so nothing is shown.
    /// </summary>
    public string Latitude
    {
        // Stored coordinates show only while the event keeps its linked place unchanged. A newer
        // lookup always wins.
        get => _lookedUp is { } point ? Coordinate(point.Latitude)
            : HasLinkedPlace && !PlaceChanged ? Coordinate(Existing?.PlaceLatitude) : "";
    }

    public string Longitude
    {
        get => _lookedUp is { } point ? Coordinate(point.Longitude)
            : HasLinkedPlace && !PlaceChanged ? Coordinate(Existing?.PlaceLongitude) : "";
    }

    /// <summary>Shows a dialog over this one. When given, the people search also offers creating
    /// a new person.</summary>
    public Func<DialogViewModel, Task<bool>>? ShowNested
    {
        get => _showNested;
        init
        {
            _showNested = value;
            if (ParticipantSearch is { } search)
                search.AddNew = value is null ? null : typed => { _ = AddNewPersonAsync(typed); };
        }
    }

    /// <summary>The coordinates a lookup dialog was asked for, shown in this form instead of the
    /// record's own. Null while the event's existing coordinates still stand.</summary>
    private GeoPoint? _lookedUp;

    public CoordinateLookup? Lookup { get; } = CoordinateLookup.Shared;
    public bool OffersLookup => ShowNested is not null;

    /// <summary>Looking coordinates up changes nothing until the event is saved, so it is offered
    /// once the place reads as one. Whether a match is found is the dialog's business.</summary>
    private bool WillHavePlaceRecord => PlaceChanged
        ? Place.ToReading() is { Parts.Count: > 0 }
        : HasLinkedPlace;

    private bool CanLookUpCoordinates() => ShowNested is not null && WillHavePlaceRecord;

    [RelayCommand(CanExecute = nameof(CanLookUpCoordinates))]
    private async Task LookUpCoordinates()
    {
        if (ShowNested is null || Place.LookupTarget() is not var (name, detail)) return;

        // The place's own first line for the name, so only what places it sits within is
        // typed. Named after the place rather than after "coordinates", and the standard
        // buttons say what they will do.
        CoordinateLookupDialogViewModel lookup = new(Lookup!, name, detail)
        {
            Title = Texts.Places.LookupTitle(name.Split(',')[0].Trim()),
            ConfirmText = Texts.Places.LookupUse,
        };

        // The dialog opens already searching, built from what has been typed for this place.
        var searched = lookup.SearchCommand.ExecuteAsync(null);

        bool confirmed = await ShowNested(lookup);
        await searched;
        if (confirmed && lookup.Chosen is { } found)
        {
            // Only six decimals are kept.
            _lookedUp = new(
                Math.Round(found.Latitude, 6),
                Math.Round(found.Longitude, 6));
            OnPropertyChanged(nameof(Latitude));
            OnPropertyChanged(nameof(Longitude));
            OnPropertyChanged(nameof(CoordinatesHelp));
        }
    }

    /// <summary>
    /// Lookup first. Then, for an unchanged place, stored coordinates or none, or text only when no
    /// place is linked. A changed place gets coordinates on save.
    /// </summary>
    public string CoordinatesHelp => _lookedUp is not null ? Texts.Events.CoordinatesLookedUp
        : !PlaceChanged ? HasLinkedPlace
            ? Existing?.PlaceLatitude is not null && Existing.PlaceLongitude is not null
                ? Texts.Events.CoordinatesFromPlace : Texts.Events.CoordinatesNone
            : Texts.Events.CoordinatesTextOnly
        : Texts.Events.CoordinatesOnSave;

    [ObservableProperty]
    public partial string PlaceDetail { get; set; }

    public bool ShowsPlaceDetail => HasStored(Existing?.PlaceDetail);

    [ObservableProperty]
    public partial string Age { get; set; }

    /// <summary>
    /// Age belongs to one person, so it hides for couple events even when stored.
    /// </summary>
    public bool ShowsAge => !IsCouple && HasStored(Existing?.Age);

    [ObservableProperty]
    public partial string Cause { get; set; }

    public bool ShowsCause => HasStored(Existing?.Cause);

    [ObservableProperty]
    public partial string Description { get; set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsNotHappened))]
    public partial bool DidNotHappen { get; set; }

    partial void OnDidNotHappenChanged(bool value) => RefreshFieldTasks();

    /// <summary>
    /// Kept visible when it was stored or ticked, so the flag can still be undone after a type
    /// change.
    /// </summary>
    public bool ShowsNotHappened => SelectedType?.Type.CanBeRecordedAsNotHappened == true
        || _originalNotHappened || DidNotHappen;

    /// <summary>What this fact says, each with a place to keep the source it is learned from.
    /// Null when the editor did not offer one.</summary>
    public FactCitationsViewModel? Citations
    {
        get => _citations;
        init
        {
            _citations = value;
            if (value is not null)
            {
                // Choosing suggestions grows the event itself, not only the quote, so the
                // component leaves the filling to the form that owns the fields.
                value.SuggestionCited += (_, fill) => FillFromSource(fill);
                SuggestSources();
            }
        }
    }

    /// <summary>The life of the person being edited, passed on to the source suggestions.</summary>
    public LifeWindow? Life { init { _life = value; SuggestSources(); } }

    /// <summary>Suggests sources for this event's type and name, checked against the date as it
    /// stands and the life being edited.</summary>
    private void SuggestSources()
    {
        if (_citations is null) return;
        // Suggestions use the date only when it reads as valid, and otherwise go undated.
        DateColumns? date = Date.ReadDate() is { IsValid: true } read
            ? DateColumns.FromDate(read) : null;
        _citations.Suggest(SelectedType?.Type.Code, SelectedType?.Name, date, _life ?? default);
    }

    private void FillFromSource(SuggestedSourceFill fill)
    {
        if (fill.Date is { IsEmpty: false } dated && string.IsNullOrWhiteSpace(Date.Text))
            Date.Fill(dated);
        if (fill.Place is { } place && string.IsNullOrWhiteSpace(Place.Text))
            Place.Fill(place);
    }

    /// <summary>
    /// Asks the owning editor to add a research task. Null when there is no open editor to add
    /// it to.
    /// </summary>
    public Func<Task>? AddTask { get; init; }

    /// <summary>Whether this event can add a research task of its own.</summary>
    public bool CanAddTask => AddTask is not null;

    /// <summary>
    /// The tasks the three fields raise: one for the date while it is not a full date, one for
    /// a place reading that is incomplete, one for an attribute value no one has given.
    /// </summary>
    public FieldTasks? FieldTasks
    {
        init
        {
            _fieldTasks = value;
            // Research tasks attach only to an event already saved, because they are keyed by its
            // id. A new event leaves them unset.
            if (value is null || Existing is not { } existing) return;
            Date.ResearchTask = value.For(ResearchField.Date, existing.Id,
                () => SelectedType?.Name ?? existing.TypeName,
                () => (!DidNotHappen && !IsFullDate(Date.DateMeant()), Date.Text));
            Place.ResearchTask = value.For(ResearchField.Place, existing.Id,
                () => SelectedType?.Name ?? existing.TypeName,
                () => (!DidNotHappen && ResearchGaps.PlaceIsIncomplete(Place.Text, Place.IsKnown()),
                    Place.Text));
            ValueResearchTask = value.For(ResearchField.Value, existing.Id,
                () => SelectedType?.Name ?? existing.TypeName,
                () => (SelectedType?.Type.IsAttribute == true && string.IsNullOrWhiteSpace(Value),
                    Value));
            // Only changes that can alter the full-date test refresh the task.
            Date.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName is nameof(DateFieldViewModel.Text) or nameof(DateFieldViewModel.Picked)
                    or nameof(DateFieldViewModel.IsWords) or nameof(DateFieldViewModel.Preview))
                    Date.ResearchTask.Refresh();
            };
            Place.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName is nameof(PlaceFieldViewModel.Text) or nameof(PlaceFieldViewModel.Picked)
                    or nameof(PlaceFieldViewModel.Preview))
                    Place.ResearchTask.Refresh();
            };
        }
    }

    [ObservableProperty] public partial FieldTaskViewModel? ValueResearchTask { get; private set; }

    private void RefreshFieldTasks()
    {
        Date.ResearchTask.Refresh();
        Place.ResearchTask.Refresh();
        // The value's task is set up only for an existing event with FieldTasks given.
        ValueResearchTask?.Refresh();
    }

    private static bool IsFullDate(GenDate? date) =>
        date is { IsValid: true } && ResearchGaps.IsFullDate(DateColumns.FromDate(date));

    [RelayCommand]
    private Task AddResearchTask() => AddTask?.Invoke() ?? Task.CompletedTask;

    public bool HasCitations => Citations is not null;

    /// <summary>The person's media, for picking what an event links to. Null when the editor did
    /// not offer one.</summary>
    public EditorMediaViewModel? Media { get; init; }
    public bool HasMedia => Media is not null;

    /// <summary>The event these answers build. A couple event carries its partner's couple id, so
    /// saving it links that couple and no other.</summary>
    public EventInput ToInput()
    {
        EventTypeRecord type = SelectedType?.Type
            ?? throw new InvalidOperationException("No event type is chosen.");
        // A partner is only chosen when the event is created. On edit, the couple link already
        // stored stays, so no partner id is sent.
        return new(type.Code, CoupleId: type.IsCouple && !IsEdit ? SelectedPartner?.CoupleId : null,
            Occurred: !DidNotHappen, Value: Value,
            Descriptor: Descriptor, Description: Description,
            Date: Date.ToColumns(),
            SetPlace: PlaceChanged,
            Place: Place.Text, PlaceDetail: PlaceDetail,
            Age: type.IsCouple ? null : Age,
            Position: type.IsCouple ? null : Blank(_selfRow.Position), Cause: Cause,
            // A person already on file chosen as a new partner goes by id; one created here
            // goes as a record.
            PartnerId: type.IsCouple && !IsEdit && SelectedPartner is null
                ? _newPartner is { New: null } partner ? partner.Id : null
                : null,
            Others: OthersToWrite(type),
            Citations: Citations?.ToInputs(),
            PlaceReading: PlaceChanged ? Place.ToReading() : null,
            PlaceCoordinates: _lookedUp,
            Media: Media?.ToIds(),
            NewPartner: type.IsCouple && !IsEdit && SelectedPartner is null && _newPartner is not null
                ? NewPersonToWrite(_newPartner) : null);
    }

    /// <summary>The other participants to write: null leaves those stored untouched, an empty
    /// list clears them.</summary>
    private List<EventParticipantInput>? OthersToWrite(EventTypeRecord type)
    {
        // An individual event carries no other participants. On edit, null leaves the stored list
        // alone when none were loaded; otherwise the empty list clears them, including any carried
        // over from a group type.
        if (type.IsIndividual)
            return _others.Count == 0 && IsEdit ? null : [];
        // An edit whose participant list was never touched writes null, so the stored rows, with
        // roles this form may not list, survive as they are.
        if (IsEdit && !_othersChanged) return null;
        // Rows reaching here all have a role, because CanConfirm refuses while any row lacks one.
        // A person created in this form goes as a record with their typed age; anyone on file goes
        // by id.
        return [.. _others.Select(r => r.Person.New is { } m
            ? EventParticipantInput.New(NewPersonToWrite(r.Person)!, r.SelectedRole!.Code, r.Person.Age, Blank(r.Position))
            : new(r.Person.Id, r.SelectedRole!.Code, Position: Blank(r.Position)))];
    }

    /// <summary>A new person given an age here gets a birth calculated back from that age and
    /// this event's date. Without an age or a readable date the person is written as
    /// entered.</summary>
    private PersonInput? NewPersonToWrite(ParticipantPerson? person)
    {
        if (person?.New is not { } input || RecordedAge.Parse(person.Age) is not { } age)
            return person?.New;
        if (EventDate() is not { } eventDate
            || DateCalculator.CalculatedBirth(eventDate, age) is not { } birth)
        {
            return person.New;
        }

        DateColumns dated = DateColumns.FromDate(birth);
        IReadOnlyList<EventInput> events = input.Events ?? [];
        // Only the first BIRT event is replaced; any later ones are kept as they are. The
        // replacement matches by reference, so an equal but separate record is not touched.
        EventInput? birthEvent = events.FirstOrDefault(e => e.Type == "BIRT");

        // A person with no birth gets one; an existing birth takes the calculated date.
        PersonInput result = input with
        {
            Events = birthEvent is null
                ? [.. events, new EventInput("BIRT", Date: dated)]
                : [.. events.Select(e => ReferenceEquals(e, birthEvent) ? e with { Date = dated } : e)],
        };
        return result;
    }

    /// <summary>The date being entered, or null when it does not read or the event did not
    /// happen.</summary>
    private GenDate? EventDate() => !DidNotHappen && Date.ReadDate() is { IsValid: true } read ? read : null;

    protected override bool CanConfirm()
    {
        if (SelectedType?.Type is not { } type) return false;
        if (type.IsCouple && !IsEdit && !HasPartner) return false;
        // A descriptor made of whitespace alone counts as empty.
        if (type.NeedsDescriptor && Descriptor.Trim().Length == 0) return false;
        // Every other participant needs a role before confirming. Individual types skip this, as
        // their rows are not written.
        return type.IsIndividual || IsEdit && !_othersChanged || _others.All(r => r.SelectedRole is not null);
    }

    /// <summary>A result chosen in the people search. Adds them as a participant (or marks them
    /// the partner when one is needed), or notes why that is not possible.</summary>
    public void OnPersonPicked(PersonOption option)
    {
        ParticipantPerson person = new(option.Id, option.Name, option.Life, option.Sex, option.Parts);

        if (NeedsPartner)
        {
            // Someone cannot be marked as their own partner. This is refused before the partner
            // list is consulted.
            if (person.Id == _self.Id) { Notice(Texts.Events.CannotBeOwnPartner(person.Name)); return; }
            PartnerChoice? partner = Partners.FirstOrDefault(p => p.Partner?.Id == person.Id);

            // Someone already on file as a partner is chosen; anyone else is held aside until the
            // event is saved, when the pair is recorded as well.
            _newPartner = partner is null ? person : null;
            SelectedPartner = partner;
            RebuildParticipants();
            return;
        }

        if (!CanAddParticipants) return;
        // Checked against every row shown, including the person being edited and the partner, so
        // nobody takes part twice.
        if (Participants.Any(r => r.Person?.Id == person.Id)) { Notice(Texts.Events.AlreadyTakesPart(person.Name)); return; }
        _others.Add(OtherRow(person, DefaultRole()));
        _othersChanged = true;
        RebuildParticipants();
    }

    /// <summary>Passed on to the dialog that creates a new person.</summary>
    public LivingRule? LivingRule { get; init; }

    /// <summary>
    /// Lets a new person be created in a dialog of their own, then takes their result as the
    /// partner or as another participant.
    /// </summary>
    public async Task AddNewPersonAsync(string typed)
    {
        if (ShowNested is null || (!NeedsPartner && !CanAddParticipants)) return;
        // The event's date is passed on so the new person's birth can be reckoned from an age.
        NewPersonDialogViewModel dialog = new(typed, _learnNameSexes is { } learn
                ? _nameSexes ??= learn() : null, EventDate, _bornAs, _parser, _dates,
            _normalizeDates, _places, _placeFormatter, _defaultCountry, _placeCompleter)
        {
            Title = NeedsPartner ? Texts.Events.NewPartnerTitle : Texts.Events.NewParticipantTitle,
            ConfirmText = Texts.Common.Add, LivingRule = LivingRule,
        };

        if (!await ShowNested(dialog)) return;
        // The last choice is carried into the next new-person dialog of this form.
        _bornAs = dialog.SelectedBornAs!.Value;

        PersonInput input = dialog.ToInput();
        string meta = dialog.BirthShown is not { } born ? Texts.Events.NewPersonMark
            : dialog.ShowsAge ? Texts.Events.NewPersonAged(born) : Texts.Events.NewPersonBorn(born);
        // The empty id marks a person not yet on file. The PersonInput travels with them until
        // save.
        ParticipantPerson person = new(Guid.Empty, PersonText.Name(input.Name.Parts), meta,
            input.Sex, input.Name.Parts, input, dialog.AgeAsWritten);

        if (NeedsPartner)
        {
            _newPartner = person;
            RebuildParticipants();
        }
        else if (CanAddParticipants)
        {
            _others.Add(OtherRow(person, DefaultRole()));
            _othersChanged = true;
            RebuildParticipants();
        }
    }

    private EventParticipantRow OtherRow(ParticipantPerson person, string role, string? position = null) =>
        new(ParticipantKind.Other, person, true, RemoveParticipant, OnRoleChosen, role, position);

    private void RemoveParticipant(EventParticipantRow row)
    {
        // Removing the partner row clears both partner sources, so the event needs a partner
        // again. Removing another row counts as a change to write.
        if (row.Kind == ParticipantKind.Partner) { _newPartner = null; SelectedPartner = null; }
        else { _others.Remove(row); _othersChanged = true; }
        RebuildParticipants();
    }

    /// <summary>A changed role is written on save and may be the one confirming waited
    /// for.</summary>
    private void OnRoleChosen()
    {
        _othersChanged = true;
        ConfirmCommand.NotifyCanExecuteChanged();
    }

    /// <summary>The role a new participant is filed under: co-principal where a group event is
    /// declared, godparent for a christening, otherwise a witness; the first allowed role when
    /// that one is not allowed.</summary>
    private string DefaultRole()
    {
        EventTypeRecord? type = SelectedType?.Type;
        string code = type?.IsGroup == true ? "_PRIN"
            : type?.Code is "BAPM" or "CHR" or "CHRA" or "BLES" ? "GODP"
            : "WITN";
        List<RoleChoice> allowed = AllowedRoles();
        // If the preferred code is not allowed, the first allowed role is used. If none is
        // allowed, the preferred code is still returned.
        return allowed.Any(r => r.Code == code) ? code : allowed.FirstOrDefault()?.Code ?? code;
    }

    /// <summary>Role types the declared type may carry: _PRIN is written only by a group event.</summary>
    private List<RoleChoice> AllowedRoles() =>
        [.. _roles
            .Where(r => r.Code != "_PRIN" || (SelectedType?.Type.IsGroup ?? false))
            .Where(r => SelectedType is not { } event_ || GroupRoles.Allows(event_.Type, r.Code))
            .Select(r => new RoleChoice(r.Code, r.Name))];

    /// <summary>
    /// This runs on every type, partner or participant change, so the rows are rebuilt from scratch
    /// rather than patched.
    /// </summary>
    private void RebuildParticipants()
    {
        EventTypeRecord? type = SelectedType?.Type;
        Participants.Clear();
        ParticipantPerson? partner = PartnerPerson();
        bool grouped = type is not null && type.IsGroup;
        // Couple roles are named by type and by both sexes, so the partner's sex can change the
        // self row's wording.
        _selfRow.RoleText = type is { IsCouple: true }
            ? CoupleRoles.Name(type.Code, _self.Sex, partner?.Sex)
            : Texts.Roles.Principal;
        _selfRow.ShowsPosition = grouped;
        Participants.Add(_selfRow);
        // On edit the partner row shows even with no partner found, because the event is already
        // linked. It cannot be removed then.
        if (type is { IsCouple: true } && (IsEdit || HasPartner))
        {
            Participants.Add(new EventParticipantRow(
                ParticipantKind.Partner, partner, canRemove: !IsEdit, remove: RemoveParticipant,
                roleChosen: OnRoleChosen)
            { RoleText = CoupleRoles.Name(type.Code, partner?.Sex, _self.Sex) });
        }
        List<RoleChoice> roles = AllowedRoles();
        foreach (EventParticipantRow other in _others)
        {
            // Roles are reset each rebuild because the allowed set depends on the current type.
            other.SetRoles(roles);
            other.ShowsPosition = grouped;
            Participants.Add(other);
        }

        // Switching to an individual type keeps the other rows in memory but warns that saving
        // will drop them.
        ParticipationHelpIsWarning = type is { IsIndividual: true } && _others.Count > 0;
        ParticipationHelp = type switch
        {
            null => null,
            { IsIndividual: true } when _others.Count > 0 =>
                Texts.Events.OthersRemoved(SelectedType!.Name.ToLowerInvariant()),
            { IsIndividual: true } => Texts.Events.OnlyTakesPart(_self.Name),
            { IsCouple: true } when NeedsPartner =>
                Partners.Count > 0 ? Texts.Events.ChoosePartner : Texts.Events.SearchPartner,
            _ when _others.Any(r => r.SelectedRole is null) => Texts.Events.ChooseRoles,
            { IsGroup: true } when _rolesConverted => Texts.Events.RolesBecamePositions,
            _ => null,
        };

        if (ParticipantSearch is not null)
            ParticipantSearch.Placeholder = NeedsPartner
                ? Texts.Events.SearchPartnerPlaceholder : Texts.Events.SearchPeoplePlaceholder;
        // Both depend on partner state that has no notifying property of its own.
        OnPropertyChanged(nameof(NeedsPartner));
        OnPropertyChanged(nameof(ShowsPartnerChoice));
        ConfirmCommand.NotifyCanExecuteChanged();
    }

    /// <summary>The other person of a couple event: whoever the event is linked to, or the one
    /// the person being edited was just marked as.</summary>
    private ParticipantPerson? PartnerPerson()
    {
        if (!IsEdit)
            return SelectedPartner?.Partner ?? _newPartner;
        if (Partners.FirstOrDefault(p => p.CoupleId == Existing!.CoupleId) is { Partner: { } current })
            return current;
        if (Existing!.Partner is not { } linked) return null;
        return new(linked.Id, PersonText.Name(linked.Name), null, null, linked.Name);
    }

    private void Notice(string text)
    {
        ParticipationHelpIsWarning = true;
        ParticipationHelp = text;
    }

    [RelayCommand]
    private void Delete()
    {
        DeleteRequested = true;
        Close(true);
    }

    private static bool HasStored(string? value) => !string.IsNullOrWhiteSpace(value);
    /// <summary>
    /// Whitespace-only text becomes null, and other text is trimmed.
    /// </summary>
    private static string? Blank(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
    /// <summary>
    /// Invariant culture keeps the dot decimal separator. At most six decimals are shown, with
    /// trailing zeros dropped.
    /// </summary>
    private static string Coordinate(double? value) => value?.ToString("0.######",
        CultureInfo.InvariantCulture) ?? "";
}
