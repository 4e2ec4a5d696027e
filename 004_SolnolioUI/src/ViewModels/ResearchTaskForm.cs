using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.Input;
namespace Solnolio.UI.ViewModels;

/// <summary>One record attached to a task, a row in the Linked Records list.</summary>
public sealed partial class TaskLinkRow(
    string entityType, Guid entityId, string text, Solnolio.Core.Names.NameParts? parts = null) : ViewModelBase
{
    /// <summary>
    /// The type and id are what ToInput sends back, so they stay fixed for the row's life.
    /// </summary>
    public string EntityType { get; } = entityType;
    public Guid EntityId { get; } = entityId;
    public string Kind => Solnolio.UI.ViewModels.ResearchTaskText.Kind(EntityType);
    public string Text { get; } = text;

    /// <summary>The person the row is, when it is one - its name kept structured, so the
    /// title above can speak of who is being worked on without the row being guessed at.</summary>
    public Solnolio.Core.Names.NameParts? Parts { get; } = parts;

    /// <summary>The names the row's open and remove actions are announced by.</summary>
    public string OpenName => Solnolio.Core.Localization.Texts.Research.OpenLink(Text);
    /// <summary>
    /// These names give each row's buttons a distinct spoken name, built from the row text.
    /// </summary>
    public string RemoveName => Solnolio.Core.Localization.Texts.Research.RemoveLinkName(Text);

    /// <summary>Raised when the row asks to be removed from the task.</summary>
    public event System.EventHandler? Removed;

    /// <summary>The person it is about, when it is about one.</summary>
    public Guid? PersonId { get; init; }

    /// <summary>Where a linked record is on the web, shown as its own small buttons in the
    /// Linked Records row.</summary>
    public IReadOnlyList<DetailLink> WebLinks { get; init; } = System.Array.Empty<DetailLink>();

    /// <summary>
    /// Lets the view hide the web-link buttons when there are none; WebLinks is never null unless
    /// set so.
    /// </summary>
    public bool HasWebLinks => WebLinks.Count > 0;

    /// <summary>
    /// Removing only raises Removed; the owner of the list must take the row out.
    /// </summary>
    [RelayCommand]
    private void Remove() => Removed?.Invoke(this, System.EventArgs.Empty);

    /// <summary>
    /// Only the type and id are saved; text, name parts and web links are rebuilt when shown.
    /// </summary>
    public ResearchTaskLinkInput ToInput() => new(EntityType, EntityId);
}

/// <summary>A citation a task can be tied to, shown by its text.</summary>
public sealed record TaskCitationChoice(Guid Id, string Text)
{
    /// <summary>
    /// Pickers showing the choice show its text.
    /// </summary>
    public override string ToString() => Text;
}
