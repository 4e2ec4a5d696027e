/*
 * Part of the person view model. It holds a fixed 150 ms delay, a factory for person-search view
 * models, and private records: one snapshot of everything a person page shows, plus small value
 * holders for relatives and note prefills.
 */
#nullable disable
using Solnolio.Core;
using Solnolio.UI.Services;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);

    /// <summary>
    /// Each call builds a new search view model over this view model's database and UI-thread
    /// handle, passing the choose callback through unchanged.
    /// </summary>
    private PersonSearchViewModel NewPersonSearch(Action<PersonOption> choose)
    {
        return new PersonSearchViewModel(_database, _onUiThread, choose);
    }

    private sealed partial record Page(
        PersonRecord? Record,
        IReadOnlyList<PartnerChoice> Partners,
        string Name, string Initials,
        string BirthText, string BirthPlace, string DeathText, string DeathPlace, string SexText,
        IReadOnlyList<PersonBadge> Badges,
        IReadOnlyList<TagChip> Tags,
        IReadOnlyList<PersonNameRow> Names,
        IReadOnlyList<PersonEventRow> Events,
        IReadOnlyList<(PersonEventRow Row, int Matches)> FamilyEvents,
        IReadOnlyList<(PersonEventRow Row, int Matches)> NationalEvents,
        IReadOnlyList<(PersonEventRow Row, int Matches)> GlobalEvents,
        IReadOnlyList<(PersonEventRow Row, int Matches)> OwnHistory,
        IReadOnlyList<PersonSourceGroup> Sources,
        IReadOnlyList<PersonNoteRow> Notes,
        IReadOnlyList<PersonTaskRow> Tasks,
        IReadOnlyList<RelativeRow> Parents,
        IReadOnlyList<RelativeRow> Siblings,
        IReadOnlyList<UnionRow> Unions,
        IReadOnlyList<LifeTimelineEntry> LifeTimeline,
        IReadOnlyList<string> BirthParentSexes,
        IReadOnlyList<PersonOption> CoParents,
        PersonAvatar? Avatar,
        IReadOnlyList<ResearchSuggestionRow> Suggestions,
        ResearchScoreSummary? Score,
        Func<ResearchScoreSummary?>? ScoreOf,
        Solnolio.Core.OnlineSearches.OnlineSearchPerson? SearchPerson);
    /// <summary>
    /// IsPartner is false unless set.
    /// </summary>
    private sealed record FamilyRelative(Guid PersonId, string Kin, bool IsPartner = false);
    private sealed record NotePrefill(string Text, string Type, string Title);
}
