using System.Runtime.CompilerServices;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A description of a life event, as far as it is shown: only where there is one
/// at all to show, and whether it is being shown at all right now.
/// </summary>
public sealed partial class EventDescription : ViewModelBase
{
    public EventDescription(string text) => Text = text;

    /// <summary>The description.</summary>
    public string Text { get; }

    /// <summary>
    /// Starts hidden; the generated IsShown property notifies the view when it is toggled.
    /// </summary>
    [ObservableProperty]
    private bool _isShown;

    /// <summary>The description of an event, or none at all where there is none.</summary>
    public static EventDescription? Of(string? text)
        => string.IsNullOrWhiteSpace(text) ? null : new(text.Trim());
}

/// <summary>One kind of life event offered for a person, as the pickers show it.</summary>
public sealed record EventTypeChoice(EventTypeRecord Type, string Name)
{
    public EventTypeRecord Type { get; } = Type;

    public string Name { get; } = Name;

    /// <summary>
    /// The name is what a picker lists when it shows the choice as plain text.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>One partnership to offer a second parent for, as the picker shows it.</summary>
public sealed record PartnerChoice(Guid CoupleId, string Name, ParticipantPerson? Partner = null)
{
    public Guid CoupleId { get; } = CoupleId;

    /// <summary>The name to show for this partnership.</summary>
    public string Name { get; init; } = Name;

    /// <summary>
    /// The one with whom this is -- null where there is none.
    /// </summary>
    public ParticipantPerson? Partner { get; } = Partner;

    /// <summary>
    /// The shown name comes from Name, which can be changed with init, not from the couple id.
    /// </summary>
    public override string ToString() => Name;
}
