using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// One links row in the repository dialog: a kind combo, the URL, and an optional
// label. The kinds come from WebLinkTypes (wire value + display name); a value
// outside that set falls back to the last kind.
public sealed partial class WebLinkRow : ViewModelBase
{
    private readonly Guid? _id;

    public WebLinkRow(Guid? id, string url, string type, string? label)
    {
        _id = id;
        Url = url;
        Label = label ?? "";
        // The value match is exact and case-sensitive. If WebLinkTypes.All were empty, Types[^1]
        // would throw.
        SelectedType = Types.FirstOrDefault(t => t.Value == type)
            ?? Types[^1];   // unknown wire value shows the last entry
    }

    /// <summary>
    /// This list is built once and shared by every row, so SelectedType compares against the same
    /// instances.
    /// </summary>
    public static IReadOnlyList<TreeChoice<string>> Types { get; } =
        [.. WebLinkTypes.All.Select(t => new TreeChoice<string>(t, WebLinkTypes.Name(t)))];
    public IReadOnlyList<TreeChoice<string>> Kinds => Types;
    [ObservableProperty] private TreeChoice<string> _selectedType;
    [ObservableProperty] private string _url = "";
    [ObservableProperty] private string _label = "";

    public event EventHandler? Removed;

    [RelayCommand]
    private void Remove() => Removed?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Url and Label pass through untrimmed, and _id is null for a row added in the dialog.
    /// </summary>
    public WebLinkInput ToInput() => new(_id, Url, SelectedType.Value, Label);
}
