/*
 * Backs the family-lines settings screen, with one row view model per line. The settings object is
 * read from HomeLinesService, and every write to it is followed by a service Refresh. Changing the
 * line count rebuilds all KinLineRow objects. Each row sends its color edits back to the owning
 * view model through SetColor. The home text is recomputed whenever the service raises Changed.
 */
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>An option of the line count, with its display name.</summary>
public sealed record LineCountOption(int Count, string Name);

/// <summary>One line's row — name, color choice.</summary>
public sealed class KinLineRow : ViewModelBase
{
    /// <summary>
    /// Back-reference through which a color edit reaches the shared settings and triggers a
    /// refresh.
    /// </summary>
    private readonly KinshipSettingsViewModel _owner;

    public KinLineRow(KinshipSettingsViewModel owner, int line, string name, string colorId)
    {
        _owner = owner;
        Line = line;
        Name = name;
        // The backing field is set directly, so building a row does not write its current color
        // back to the settings.
        _color = colorId;
    }

    public int Line { get; }

    /// <summary>The line's display name.</summary>
    public string Name { get; }
    public string ColorPickerName => Solnolio.Core.Localization.Texts.SettingsFamilyLines.ColorOf(Name);

    public IReadOnlyList<string> Colors => KinshipSettings.ColorIds;

    private string _color;

    public string Color
    {
        get => _color;
        set
        {
            // SetProperty returns false when the value is unchanged, so reselecting the same color
            // or clearing the selection to null never calls the owner.
            if (SetProperty(ref _color, value) && value is not null) _owner.SetColor(Line, value);
        }
    }
}

/// <summary>
/// The family-lines settings: show toggle, line count, the user's
/// colors per line, and the home. All mutations go through
/// <see cref="Solnolio.UI.Services.HomeLinesService"/> — no own
/// repository.
/// </summary>
public sealed partial class KinshipSettingsViewModel : ViewModelBase
{
    private readonly HomeLinesService _service;

    public KinshipSettingsViewModel(HomeLinesService service)
    {
        _service = service;
        Settings.LineCount = Settings.Lines; // always valid (2/4/8)
        // LineCounts is an auto-property initializer, so it is filled before the constructor body
        // runs. First throws if Settings.Lines is not 2, 4 or 8.
        _selectedLineCount = LineCounts.First(o => o.Count == Settings.Lines);
        Rows = BuildRows();
        // The home text follows any change made through the service.
        _service.Changed += (_, _) => OnPropertyChanged(nameof(HomeText));
    }

    private KinshipSettings Settings => _service.Settings;

    public IReadOnlyList<LineCountOption> LineCounts { get; } =
    [
        new(2, Texts.SettingsFamilyLines.TwoLines),
        new(4, Texts.SettingsFamilyLines.FourLines),
        new(8, Texts.SettingsFamilyLines.EightLines),
    ];

    /// <summary>
    /// Unknown ids are shown as the raw id, for example "gray" gives "gray", and a null id gives an
    /// empty string.
    /// </summary>
    public static string ColorName(string id) => id switch
    {
        "green" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Green,
        "teal" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Teal,
        "blue" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Blue,
        "purple" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Purple,
        "amber" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Amber,
        "brown" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Brown,
        "rose" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Rose,
        "red" => Solnolio.Core.Localization.Texts.SettingsFamilyLines.Red,
        _ => id ?? "",
    };

    /// <summary>Show/hide lines.</summary>
    public bool ShowLines
    {
        get => Settings.ShowLines;
        set
        {
            // Returning early on an equal value avoids a change notification and a service refresh
            // when nothing has changed.
            if (Settings.ShowLines == value) return;
            Settings.ShowLines = value;
            OnPropertyChanged();
            _service.Refresh();
        }
    }

    /// <summary>Show/hide blood lines.</summary>
    public bool ShowBlood
    {
        get => Settings.ShowBlood;
        set
        {
            if (Settings.ShowBlood == value) return;
            Settings.ShowBlood = value;
            OnPropertyChanged();
            _service.Refresh();
        }
    }

    /// <summary>The number of lines — always 2/4/8.</summary>
    public LineCountOption SelectedLineCount
    {
        get => _selectedLineCount;
        set
        {
            // A null selection is ignored, and so is reselecting the current option.
            if (value is null || !SetProperty(ref _selectedLineCount, value)) return;
            Settings.LineCount = value.Count;
            // Rows is replaced with a new list rather than edited, so the generated setter raises
            // a change notification for the whole collection.
            Rows = BuildRows();
            _service.Refresh();
        }
    }
    private LineCountOption _selectedLineCount;

    /// <summary>The line rows — with colors editable.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<KinLineRow> Rows { get; private set; }

    /// <summary>Home text: name, unnamed or no home.</summary>
    public string HomeText
    {
        get
        {
            var home = _service.Current.HomeName;
            // There are three cases: a home name shows that name, a home id without a name shows
            // the unnamed text, and no home id shows the no-home text.
            return home is null
                ? (_service.Current.Lines.HomeId is null ? Texts.SettingsFamilyLines.NoHome
                                                         : Texts.SettingsFamilyLines.HomeUnnamed)
                : Texts.SettingsFamilyLines.HomeNamed(home);
        }
    }

    internal void SetColor(int line, string colorId)
    {
        Settings.SetColor(line, colorId);
        _service.Refresh();
    }

    /// <summary>
    /// For example, with Settings.Lines = 4 this gives rows 0 to 3, each named by
    /// HomeMarks.LineName(i, 4, false) and colored by Settings.ColorOf(i).
    /// </summary>
    private List<KinLineRow> BuildRows() =>
        Enumerable.Range(0, Settings.Lines)
            .Select(i => new KinLineRow(this, i, HomeMarks.LineName(i, Settings.Lines, false),
                Settings.ColorOf(i)))
            .ToList();
}
