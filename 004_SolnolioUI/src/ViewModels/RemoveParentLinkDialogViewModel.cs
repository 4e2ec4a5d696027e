namespace Solnolio.UI.ViewModels;

using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.ComponentModel;

/// <summary>A couple that can be removed along with the parent
/// link; checked by default.</summary>
public sealed class LooseCoupleChoice
{
    public LooseCoupleChoice(Guid coupleId, string text)
    {
        CoupleId = coupleId;
        Text = text;
        // Every offered couple starts checked, so confirming without changes removes them all.
        IsChecked = true;
    }

    public Guid CoupleId { get; }
    public string Text { get; }
    public bool IsChecked { get; set; }
}

/// <summary>Confirmation for removing a parent link, with the couples
/// that may go along with it.</summary>
public sealed partial class RemoveParentLinkDialogViewModel : DialogViewModel
{
    public required string Message { get; init; }

    /// <summary>The couples offered for removal. Empty when there are
    /// none.</summary>
    public IReadOnlyList<LooseCoupleChoice> Couples { get; init; } = [];
    public bool HasCouples => Couples.Count > 0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Text))]
    public partial string? UndoNote { get; set; }

    /// <summary>
    /// Without an undo note the text ends with the default can-undo line; an empty note replaces
    /// it, leaving a trailing space.
    /// </summary>
    public string Text => Message + " " + (UndoNote ?? Texts.Links.CanUndo);

    public IReadOnlyList<Guid> ChosenCouples
    {
        get
        {
            // A fresh list is built on each read, so it reflects the ticks at that moment and
            // callers may keep it.
            var ids = new List<Guid>();
            ids.AddRange(Couples.Where(c => c.IsChecked).Select(c => c.CoupleId));
            return ids;
        }
    }
}
