/*
 * Builds the person page's content and keeps it current. Relatives whose vital events belong on
 * the page are collected, turned into date-sorted rows and merged with the person's own events.
 * Layout, collapse, pane, data, date and database notifications are handled on the UI thread,
 * where they refresh rows or sections or call Reload. Reload uses a version counter and a
 * cancellation source so that only the newest load matters. Show then copies a loaded page into
 * the bound properties.
 */
using System.ComponentModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The page that shows one person, with its sections laid out in rows that each collapse.
/// </summary>
public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// The relatives whose own births, deaths and unions show among this person's events:
    /// parents, partners, children and siblings, each once.
    /// </summary>
    private static List<FamilyRelative> FamilyEventRelatives(Guid personId, ImmediateFamily family,
        TreeDetails details, FamilyGraph? graph)
    {
        var relatives = new List<FamilyRelative>();
        // Disproven parent links are skipped, so those parents contribute no events.
        foreach (var parent in family.Parents.Where(p => p.Status != LinkStatus.Disproven))
        {
            // Birth and adoptive parents get a kin label from RelativeKin that differs only in the
            // last flag; any other pedigree falls back to a fixed link label.
            var kin = parent.Pedigree switch
            {
                Pedigree.Birth => RelativeKin(graph, personId, parent.PersonId, 1, 0, LineKind.Direct, true),
                Pedigree.Adopted => RelativeKin(graph, personId, parent.PersonId, 1, 0, LineKind.Direct, false),
                _ => PersonText.LinkLabel(parent.Pedigree, true),
            };
            relatives.Add(new FamilyRelative(parent.PersonId, kin, false));
        }
        foreach (var union in family.Unions)
        {
            // A partner is added only when the union has both a couple id and a partner id, but
            // the union's children are still walked either way.
            if (union.CoupleId is { } coupleId && union.PartnerId is { } partnerId)
            {
                // A couple missing from details counts as unmarried, because the null kind does
                // not equal Married.
                var married = details.Couples.GetValueOrDefault(coupleId)?.Kind == CoupleKind.Married;
                relatives.Add(new FamilyRelative(partnerId,
                    PersonText.PartnerLabel(graph?.SexOf(partnerId) ?? Sex.Unknown,
                        graph?.SexOf(personId) ?? Sex.Unknown, married, false),
                    true));
            }
            // As with parents, disproven child links are dropped.
            foreach (var child in union.Children.Where(c => c.Status != LinkStatus.Disproven))
            {
                var kin = child.Pedigree switch
                {
                    Pedigree.Birth => RelativeKin(graph, personId, child.PersonId, 0, 1, LineKind.Direct, true),
                    Pedigree.Adopted => RelativeKin(graph, personId, child.PersonId, 0, 1, LineKind.Direct, false),
                    _ => PersonText.LinkLabel(child.Pedigree, false),
                };
                relatives.Add(new FamilyRelative(child.PersonId, kin, false));
            }
        }
        foreach (var sibling in family.Siblings)
        {
            // Every sibling kind other than Full and Unknown is treated as a half line.
            var line = sibling.Kind switch
            {
                SiblingKind.Full => LineKind.Full,
                SiblingKind.Unknown => LineKind.Unknown,
                _ => LineKind.Half,
            };
            // Adoptive siblings pass false as the last flag, just as adoptive parents and children
            // do.
            relatives.Add(new FamilyRelative(sibling.PersonId,
                RelativeKin(graph, personId, sibling.PersonId, 1, 1, line, !sibling.IsAdoptive), false));
        }
        // Relatives are filtered first and then de-duplicated. DistinctBy keeps the first entry,
        // so someone listed both as a parent and as a sibling keeps the parent label, following
        // the order parents, partners and children, then siblings.
        return relatives
            .Where(relative => ShowsFamilyEvents(graph, personId, relative))
            .DistinctBy(relative => relative.PersonId)
            .ToList();
    }

    /// <summary>The relatives' vital events that belong on this person's page, in date order.</summary>
    private List<(PersonEventRow Row, int Sort)> FamilyEventRows(PersonRecord record, ImmediateFamily family,
        TreeDetails details, IReadOnlyList<VitalEventRecord> vitals)
    {
        // The person's first non-death vital and first death vital bound which relatives' events
        // FamilyEvents.Includes accepts. Either may be null.
        var birth = vitals.FirstOrDefault(v => v.PersonId == record.Id && !v.IsDeath);
        var death = vitals.FirstOrDefault(v => v.PersonId == record.Id && v.IsDeath);
        // A lookup returns an empty sequence for a relative with no vitals, so the inner loop
        // needs no presence check.
        var byPerson = vitals.ToLookup(v => v.PersonId);
        var rows = new List<(PersonEventRow Row, int Sort)>();
        foreach (var relative in FamilyEventRelatives(record.Id, family, details, _database.Graph))
        {
            var name = PersonText.Name(details.Person(relative.PersonId).Name);
            // Partners are passed with their flag, so Includes can treat a partner's events
            // differently from a blood relative's.
            foreach (var vital in byPerson[relative.PersonId]
                         .Where(e => FamilyEvents.Includes(e, relative.IsPartner, birth, death)))
            {
                var (date, dateWords) = DateParts(vital.DateValue, vital.DatePhrase);
                // Each row carries the relative's id as its last argument and names the relative
                // as the lead person. The age shown is the page person's age at that event.
                var row = new PersonEventRow(vital.EventId,
                    Texts.Person.EventOfRelative(vital.TypeName, relative.Kin), null, date,
                    vital.Place ?? vital.PlaceRecorded, null, false, false, false, false, true, relative.PersonId)
                {
                    Type = vital.Type,
                    TypeName = vital.TypeName,
                    Lead = [new EventPersonLink(relative.PersonId, name, null)],
                    DateWords = dateWords,
                    PlaceSecond = vital.PlaceSecond,
                    PlaceSecondLabel = SecondPlaceLabel,
                    PlaceNote = vital.PlaceNote,
                    PlaceUnion = vital.PlaceUnion,
                    AgeText = AgeAt(record, vital.DateValue, vital.DatePhrase),
                    Description = EventDescription.Of(vital.Description),
                };
                rows.Add((row, vital.DateSort!.Value));
            }
        }
        // OrderBy is stable, so rows with the same sort value keep the relative order built above.
        return rows.OrderBy(r => r.Sort).ToList();
    }

    /// <summary>
    /// Merges the family's events into the person's own by date. An undated death of the
    /// person's own comes after all of them.
    /// </summary>
    private static List<PersonEventRow> WithExtraEvents(PersonRecord record, List<PersonEventRow> own,
        List<(PersonEventRow Row, int Sort)> family)
    {
        // A two-pointer merge. own[i] is read alongside record.Events[i], so both lists must be in
        // the same order and of equal length.
        var rows = new List<PersonEventRow>(own.Count + family.Count);
        var next = 0;
        for (var i = 0; i < own.Count; i++)
        {
            var evt = record.Events[i];
            // Because && binds tighter than ||, an undated principal death flushes every remaining
            // family row ahead of it. A dated event takes only those rows sorting strictly
            // earlier. Any other undated event takes none.
            var isUndatedDeath = evt.DateSort is null && evt.IsPrincipal
                && (VitalEvents.Death.Contains(evt.Type) || VitalEvents.DeathSubstitutes.Contains(evt.Type));
            // Example: own sorts 100 and then an undated death, family sorts 50, 100 and 200. The
            // result is 50, own 100, family 100, 200, then the death. On equal sorts the own event
            // goes first.
            while (next < family.Count
                   && (isUndatedDeath || evt.DateSort is { } sort && family[next].Sort < sort))
            {
                rows.Add(family[next++].Row);
            }
            rows.Add(own[i]);
        }
        // Family rows later than every own event, or with no own events at all, go at the end.
        rows.AddRange(family.Skip(next).Select(f => f.Row));
        return rows;
    }

    private void OnLayoutChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        // The layout flags are copied before the rows are rebuilt, so RefreshRows sees the current
        // layout.
        AlwaysCompact = _layout.AlwaysCompact;
        SidebarStaysInView = _layout.SidebarStaysInView;
        RefreshLifeAge();
        RefreshRows();
    });

    private void OnCollapsedChanged(object? sender, EventArgs e) => _onUiThread(RefreshSections);

    private void RefreshSections()
    {
        foreach (var section in Sections)
        {
            section.Refresh(IsOverview);
        }
    }

    /// <summary>
    /// Lays the sections out in the rows the tab asks for. Rows that already hold the same
    /// sections are kept and only take the current split.
    /// </summary>
    private void RefreshRows()
    {
        // Fixed tabs use fixed rows. The overview and any other tab use the layout's visible rows.
        IReadOnlyList<IReadOnlyList<PersonSection>> rows = Tab.Value switch
        {
            PersonTab.Events => [[PersonSection.Events], [PersonSection.Map]],
            PersonTab.Sources => [[PersonSection.Sources]],
            PersonTab.Notes => [[PersonSection.Notes]],
            PersonTab.Research => [[PersonSection.OnlineSearch], [PersonSection.Tasks]],
            PersonTab.Media => [[PersonSection.Media]],
            _ => _layout.VisibleRows,
        };
        // Sections are refreshed on both paths, whether the rows are reused or rebuilt.
        RefreshSections();
        // Rows are reused only when each existing row holds the same section kinds in the same
        // order. Only the split, keyed by the first section's kind, is then updated.
        if (Rows.Count == rows.Count
            && Rows.Zip(rows).All(pair => pair.First.Sections.Select(section => section.Kind).SequenceEqual(pair.Second)))
        {
            foreach (var row in Rows)
            {
                row.Refresh(_layout.SplitOf(row.Sections[0].Kind));
            }
            return;
        }
        // Sections is indexed by the PersonSection value, so its order must match that enum.
        Rows = [.. rows.Select(row => new PersonSectionRow(_layout,
            [.. row.Select(kind => Sections[(int)kind])],
            _layout.SplitOf(row[0])))];
    }

    /// <summary>
    /// The overview and the other tabs keep separate saved event views.
    /// </summary>
    private string SavedEventView => IsOverview ? _settings.OverviewEventViewOrDefault() : _settings.EventView;

    private void OnPaneChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A change to a different record reloads and returns early. A change back to the same id
        // does nothing.
        if (e.PropertyName == nameof(PaneViewModel.RecordId) && _pane.RecordId != PersonId)
        {
            Reload();
            return;
        }
        if (e.PropertyName == nameof(PaneViewModel.PeopleFilter))
        {
            People.SetFilter(_pane.PeopleFilter);
        }
    }

    private void OnPeopleListRequested(object? sender, EventArgs e) => ShowPeopleList();

    private void ShowPeopleList()
    {
        People.SearchText = "";
        // TogglePeople flips the state, so it is called only when the list is collapsed.
        if (!PeopleExpanded)
        {
            TogglePeople();
        }
    }

    [RelayCommand]
    private void ShowEveryoneWithTag(TagChip? tag)
    {
        // A null chip, which the command may pass, is ignored.
        if (tag is null)
        {
            return;
        }
        People.SetFilter(PeopleFilter.ForTag(tag.Id));
        ShowPeopleList();
    }

    /// <summary>Reloads once a burst of changes to the data has settled.</summary>
    private void OnDataChanged(object? sender, EventArgs e)
    {
        // Each change takes a new source from Replace, and the delayed reload is tied to its
        // token. OnlyOnRanToCompletion means a cancelled delay schedules no reload.
        var source = Replace(ref _changeDelay);
        _ = Task.Delay(DataChangeDelay, source.Token)
            .ContinueWith(continued => _onUiThread(Reload), source.Token,
                TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    private void OnDatesChanged(object? sender, EventArgs e) => _onUiThread(Reload);

    private DateFormatter _dates => _datePreferences.Formatter;

    /// <summary>Forgets the type and role names and reloads for the newly opened database.</summary>
    private void OnDatabaseChanged(object? sender, EventArgs e) => _onUiThread(() =>
    {
        // The cached type and role names are cleared before Reload, so they are not carried over
        // to the newly opened database.
        _eventTypes = null;
        _roles = null;
        OnPropertyChanged(nameof(IsDatabaseOpen));
        Reload();
    });

    /// <summary>Reloads the person the pane shows, or marks the page stale while it is not attached.</summary>
    public void Reload()
    {
        // While detached, the page only records that it is out of date.
        if (!_attached)
        {
            _stale = true;
            return;
        }
        _stale = false;
        // The incremented version goes to LoadAsync, which lets a later Reload mark an earlier
        // load as superseded.
        var version = ++_version;
        // With no record or no open database, any pending load is cancelled and the page is
        // cleared.
        if (_pane.RecordId is not { } id || _database.Current is null)
        {
            Cancel(ref _load);
            Clear(null);
            IsLoading = false;
            return;
        }
        var source = Replace(ref _load);
        // The loading indicator shows only when switching people. Reloading the same person keeps
        // its current content visible.
        if (PersonId != id)
        {
            IsLoading = true;
        }
        _ = LoadAsync(id, version, source.Token);
    }

    private void Show(Guid id, Page page)
    {
        PersonId = id;
        _record = page.Record;
        var today = _today();
        // Today is packed as year*10000 + month*100 + day, so the digits read year, month, day. A
        // null from IsLiving counts as not living.
        OnlineSearch.Show(id, page.SearchPerson, page.Record.IsLiving(today.Year * 10000 + today.Month * 100 + today.Day) == true,
            page.Record.Privacy == "private");
        OnlineSearch.LoadSearchesAsync();
        _partners = page.Partners;
        // Editing needs the dialog service and an unlocked record. Protecting needs only the
        // service, so a locked record can still be unlocked.
        CanEdit = _showDialog is not null && !page.Record.Locked;
        CanProtect = _showDialog is not null;
        IsPrivate = page.Record.Privacy == "private";
        IsLocked = page.Record.Locked;
        Name = page.Name;
        Initials = page.Initials;
        Avatar = page.Avatar;
        BirthText = page.BirthText;
        BirthPlace = page.BirthPlace;
        DeathText = page.DeathText;
        DeathPlace = page.DeathPlace;
        RefreshLifeAge();
        SexText = page.SexText;
        Badges = page.Badges;
        Tags = page.Tags;
        Names = page.Names;
        _ownEvents = page.Events;
        _familyEvents = page.FamilyEvents;
        _nationalEvents = page.NationalEvents;
        _globalEvents = page.GlobalEvents;
        _ownHistory = page.OwnHistory;
        // Images and descriptions are applied after the event lists are stored and before
        // RefreshEvents rebuilds the rows.
        ApplyEventImages();
        ApplyEventDescriptions();
        FamilyEventCount = page.FamilyEvents.Count;
        NationalEventCount = page.NationalEvents.Count;
        GlobalEventCount = page.GlobalEvents.Count;
        OwnHistoricalEventCount = page.OwnHistory.Count;
        Map.Invalidate();
        RefreshEvents();
        foreach (PersonSourceGroup group in page.Sources)
        {
            // A group reopens only if it has several entries and was open before, which preserves
            // open groups across reloads.
            group.IsExpanded = group.HasSeveral && _openSources.Contains(group.SourceId);
            group.Toggled = OnSourceToggled;
        }
        Sources = page.Sources;
        Notes = page.Notes;
        Tasks = page.Tasks;
        _suggestions = page.Suggestions;
        this.RefreshSuggestions();
        Parents = page.Parents;
        Siblings = page.Siblings;
        Unions = page.Unions;
        LifeTimeline = page.LifeTimeline;
        // Quick actions depend on CanEdit, so they are built after it is set.
        QuickActions = ViewModels.QuickActions.For(page.BirthParentSexes, page.CoParents, CanEdit);
        _scoreOf = page.ScoreOf;
        Score = page.Score;
        RefreshScore();
        Counts = new PersonCounts(
            page.Events.Count,
            page.Sources.Count,
            page.Notes.Count,
            page.Tasks.Count,
            page.Names.Count,
            page.Parents.Count,
            page.Siblings.Count,
            page.Unions.Sum(union => union.Children.Count) + page.Unions.Count(union => union.HasPartner));
        Notice = null;
        HasRecord = true;
        // Media can be linked to the person's events and to the citations of the person's sources.
        Media.Show(new MediaLinkTarget("person", id), page.Name,
            [.. page.Record.Events.Select(evt => new MediaLinkTarget("event", evt.Id)),
            .. page.Record.Sources.Select(source => new MediaLinkTarget("citation", source.CitationId)).Distinct()],
            CanEdit,
            markCitations: true);
        People.SetCurrent(id);
        _people.Visited(id);
        IsPinned = _people.IsPinned(id);
        IsMe = _people.Me == id;
        IsHome = _people.Home == id;
        RefreshHomeRelation();
        // A missing preferred name becomes all-null parts, so the comparison below still works.
        NameParts parts = page.Record.PreferredName?.Parts ?? new NameParts(null, null, null, null, null, null);
        // The pane is updated only while it still shows this id and its title or name parts
        // differ. This avoids redundant updates and leaves the pane alone if it has already moved
        // on.
        if (_pane.RecordId == id
            && (_pane.RecordTitle != page.Name || _pane.RecordName != parts))
        {
            _pane.ShowRecord(id, page.Name, parts);
        }
    }
}
