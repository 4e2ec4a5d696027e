/*
 * Seeds the editable fields from an existing repository record, or from blanks when there is none,
 * and turns them back into a RepositoryInput through ToInput. Each link row is built by NewLink,
 * which wires its Removed event to drop it from Links. Delete marks DeleteRequested before
 * closing, so the caller must read that flag to tell a delete from a confirm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// A repository's name, type, places, and web links. Links are edited as a list of
// rows, each of which removes itself through its Removed event.
public sealed partial class RepositoryDialogViewModel : DialogViewModel
{
    public RepositoryDialogViewModel(RepositoryRecord? existing,
        IReadOnlyList<string> knownTypes)
    {
        Existing = existing;
        KnownTypes = knownTypes;
        Name = existing?.Name ?? "";
        Type = existing?.Type ?? "";
        Address = existing?.Address ?? "";
        Phone = existing?.Phone ?? "";
        Email = existing?.Email ?? "";
        Description = existing?.Description ?? "";
        // Existing links go through NewLink so their Remove button works; adding rows directly
        // would leave them unable to remove themselves.
        foreach (var link in existing?.Links ?? Array.Empty<WebLinkRecord>())
            Links.Add(NewLink(link.Id, link.Url, link.Type, link.Label));
    }

    public RepositoryRecord? Existing { get; }

    public bool IsEdit => Existing is not null;
    public override bool IsResizable => true;
    /// <summary>
    /// Each Name edit re-runs CanConfirm, so Confirm is enabled only once Name holds non-whitespace
    /// text.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))] private string _name = "";
    [ObservableProperty] private string _type = "";
    public IReadOnlyList<string> KnownTypes { get; }
    [ObservableProperty] private string _address = "";
    [ObservableProperty] private string _phone = "";
    [ObservableProperty] private string _email = "";
    [ObservableProperty] private string _description = "";
    public ObservableCollection<WebLinkRow> Links { get; } = new();
    public bool DeleteRequested { get; private set; }
    [RelayCommand]
    private void AddLink() => Links.Add(NewLink(null, "", Links.Count == 0 ? "website" : "other", null));
    [RelayCommand]
    private void Delete()
    {
        // A dialog opened without an existing record has nothing to delete, so the command does
        // nothing here.
        if (!IsEdit) return;
        DeleteRequested = true;
        Close(true);
    }

    protected override bool CanConfirm() => !string.IsNullOrWhiteSpace(Name);

    // Blank rows are dropped rather than saved as empty links.
    public RepositoryInput ToInput()
    {
        var links = Links.Where(l => !string.IsNullOrWhiteSpace(l.Url))
            .Select(l => l.ToInput()).ToArray();
        return new RepositoryInput(Name, Type, Address,
            Phone, Email, Description, links);
    }

    private WebLinkRow NewLink(Guid? id, string url, string type, string? label)
    {
        var row = new WebLinkRow(id, url, type, label);
        // The handler captures this exact row, so a remove click takes out only that instance.
        row.Removed += (_, _) => Links.Remove(row);
        return row;
    }
}
