using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>One stop on the life timeline — milestone events in chronological
/// order, required life evidence merged in.</summary>
public sealed record LifeTimelineEntry(
    PersonEventRow Row,
    string Year,
    string Title,
    string ToolTip,
    bool IsFirst,
    bool IsLast)
{
    /// <summary>Title and year as one line, for screen readers.</summary>
    public string AccessibleName => Title + ", " + Year;
}

/// <summary>A citation, presented like a note — the recorded facts as text, the
/// kinds of detail it supports, and its web links behind a small button.</summary>
public sealed record PersonSourceRow(
    Guid SourceId,
    string Title,
    string? Detail,
    string Facts,
    Guid CitationId = default,
    bool IsEditable = false,
    string Supports = "")
{
    /// <summary>What the row says — its detail, else what it supports, else a
    /// note that there is neither.</summary>
    public string Label => Detail
        ?? (Supports.Length > 0 ? Supports : Solnolio.Core.Localization.Texts.Person.NoPageOrDate);

    /// <summary>The kinds of detail a citation supports, named plainly — or
    /// null when the citation has no detail of its own to name.</summary>
    public string? SupportsLine =>
        Detail != null && Supports.Length > 0 ? Supports : null;

    /// <summary>Events and evidence the citation supports, for the linked-history
    /// line. Empty when uncited.</summary>
    public IReadOnlyList<Guid> FactKeys { get; init; } = [];

    /// <summary>Web links the source entry carries.</summary>
    public IReadOnlyList<DetailLink> Links { get; init; } = [];

    /// <summary>True when there is at least one link to open.</summary>
    public bool HasLinks => Links.Count > 0;

    /// <summary>Tooltip for the link button — one link names its kind, several
    /// are counted.</summary>
    public string LinkTip => Links.Count == 1
        ? Texts.Person.OpenWebLink(Links[0].Kind.ToLowerInvariant(), Links[0].Url)
        : Texts.Person.OpenOneOfWebLinks(Links.Count);
}

/// <summary>A source group of one person's page — several citations may
/// share it (a census household, a register page): they sit together, the
/// group states its source once, and the group is one row on screen.</summary>
public sealed partial class PersonSourceGroup : ViewModelBase
{
    public PersonSourceGroup(Guid sourceId, string title,
        IReadOnlyList<PersonSourceRow> citations)
    {
        SourceId = sourceId;
        Title = title;
        Citations = citations;
        // Duplicates across citations are dropped, so a fact two citations both support appears
        // once in the group's line. The order follows the first citation that names each fact.
        FactKeys = [.. citations.SelectMany(c => c.FactKeys).Distinct()];
    }

    public Guid SourceId { get; }
    public string Title { get; }
    public IReadOnlyList<PersonSourceRow> Citations { get; }
    /// <summary>The one citation when the group holds just one — its row is
    /// rendered in the label's own place; null for a group of several.</summary>
    public PersonSourceRow? Single =>
        Citations.Count == 1 ? Citations[0] : null;
    /// <summary>
    /// An empty group is neither single nor several, so it has no Single row and shows the citation
    /// count for zero.
    /// </summary>
    public bool HasSeveral => Citations.Count > 1;
    /// <summary>
    /// Only a lone citation can make the group editable; a group of several is never editable, even
    /// when every citation in it is.
    /// </summary>
    public bool IsEditable => Single is { IsEditable: true };

    /// <summary>Expanded: the group's citations are listed, each with its
    /// own detail.</summary>
    [ObservableProperty] private bool isExpanded;

    /// <summary>
    /// Set by whoever builds the group; it is told of every expand or collapse with the group
    /// itself as argument.
    /// </summary>
    internal Action<PersonSourceGroup>? Toggled { get; set; }

    /// <summary>Events and evidence the group supports, gathered from its
    /// citations — one line of the whole source in the history.</summary>
    public IReadOnlyList<Guid> FactKeys { get; }

    /// <summary>A single citation that cannot be edited is read as the source
    /// itself — its detail stands for the page the source is filed behind.</summary>
    public bool HasPlainTitle => !IsEditable && !HasSeveral;
    /// <summary>
    /// Null for a group of several, and null too for a single citation without detail of its own.
    /// </summary>
    public string? Detail => Single?.Detail;

    /// <summary>The one citation that carries web links, if the group has one
    /// — its row is rendered for the link button; null otherwise.</summary>
    public PersonSourceRow? Linked => Single is { HasLinks: true } one ? one : null;
    /// <summary>
    /// Only a group of one citation can offer links; several citations never show the link button,
    /// whatever links they carry.
    /// </summary>
    public bool HasLinks => Linked is not null;

    /// <summary>The row's own line — one citation reads its facts; several
    /// are counted.</summary>
    public string Summary => Single?.Facts
        ?? Texts.Person.CitationCount(Citations.Count);

    /// <summary>Tooltip for the row's line — several citations are named as
    /// such; a single one names what it supports, or its facts.</summary>
    public string SummaryTip => HasSeveral ? Texts.Person.SourceCitationsTip :
        Single?.Supports is { Length: > 0 } supports ? Texts.Person.Supports(supports)
            : Texts.Person.CitationFactsTip;

    /// <summary>
    /// Flipping the state raises the change hook below, so a toggle from the command and one set
    /// directly from outside both reach the same callback.
    /// </summary>
    [RelayCommand] private void Toggle() => IsExpanded = !IsExpanded;

    /// <summary>
    /// Runs only when the value really changes; setting IsExpanded to its current value does not
    /// call Toggled. With no callback attached, nothing happens.
    /// </summary>
    partial void OnIsExpandedChanged(bool value) => Toggled?.Invoke(this);
}

/// <summary>A note as the page shows it.</summary>
public sealed record PersonNoteRow(
    Guid Id,
    string Text,
    string? Kind,
    string? Shared = null,
    bool IsEditable = false,
    string? Tasks = null,
    bool CanCopy = false)
{
    /// <summary>
    /// A note without a kind falls back to the general note title.
    /// </summary>
    public string Title => Kind ?? Texts.Common.Note;
    public bool HasTasks => Tasks is not null;
}
