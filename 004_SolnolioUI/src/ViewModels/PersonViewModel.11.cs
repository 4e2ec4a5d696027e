using System;
using System.Collections.Generic;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Graph.Naming;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// Everything the person page shows — the timeline, the other families, notes, tasks,
    /// sources — gathered together into one value.
    /// </summary>
    private sealed record Page(PersonRecord Record, IReadOnlyList<PartnerChoice> Partners, string Name, string Initials, string BirthText, string BirthPlace, string DeathText, string DeathPlace, string SexText, IReadOnlyList<PersonBadge> Badges, IReadOnlyList<TagChip> Tags, IReadOnlyList<PersonNameRow> Names, IReadOnlyList<PersonEventRow> Events, IReadOnlyList<(PersonEventRow Row, int Membership)> FamilyEvents, IReadOnlyList<(PersonEventRow Row, int Membership)> NationalEvents, IReadOnlyList<(PersonEventRow Row, int Membership)> GlobalEvents, IReadOnlyList<(PersonEventRow Row, int Membership)> OwnHistory, IReadOnlyList<PersonSourceGroup> Sources, IReadOnlyList<PersonNoteRow> Notes, IReadOnlyList<PersonTaskRow> Tasks, IReadOnlyList<RelativeRow> Parents, IReadOnlyList<RelativeRow> Siblings, IReadOnlyList<UnionRow> Unions, IReadOnlyList<LifeTimelineEntry> LifeTimeline, IReadOnlyList<string> BirthParentSexes, IReadOnlyList<PersonOption> CoParents, PersonAvatar Avatar, IReadOnlyList<ResearchSuggestionRow> Suggestions, ResearchScoreSummary Score, Func<ResearchScoreSummary> ScoreOf, OnlineSearchPerson SearchPerson);
}
