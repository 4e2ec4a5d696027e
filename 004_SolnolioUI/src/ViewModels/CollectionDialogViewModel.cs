using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The dialog for creating or editing a collection — a named place to put sources.
/// </summary>
public sealed partial class CollectionDialogViewModel : DialogViewModel
{
    /// <summary>
    /// Kept only by the record constructor; the plain constructor leaves it null.
    /// </summary>
    private readonly CollectionRecord? original;

    /// <summary>Refine an existing one, or start an empty one when none is given.</summary>
    public CollectionDialogViewModel(CollectionRecord? existing)
        : this(existing?.Name, existing?.Description, existing is not null)
    {
        original = existing;
    }

    public string NamePlaceholder { get; init; } = Texts.SourceDialogs.CollectionNamePlaceholder;

    public bool IsEdit { get; }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    private string name = "";

    [ObservableProperty]
    private string description = "";

    /// <summary>
    /// Null name or description becomes empty, so Name is never null when CanConfirm runs.
    /// </summary>
    public CollectionDialogViewModel(string? name, string? description, bool isEdit)
    {
        Name = name ?? "";
        Description = description ?? "";
        IsEdit = isEdit;
    }

    /// <summary>Set by the <see cref="Delete"/> command.</summary>
    public bool DeleteRequested { get; private set; }

    [RelayCommand]
    private void Delete()
    {
        // A new collection has nothing to delete, so the command does nothing outside edit mode.
        if (!IsEdit) return;
        DeleteRequested = true;
        // Closes as a confirmation; the caller reads DeleteRequested to tell a delete from a save.
        Close(true);
    }

    /// <summary>
    /// A name of only spaces counts as empty and keeps Confirm disabled.
    /// </summary>
    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(Name);

    public CollectionInput ToInput() => new(Name, Description);
}
