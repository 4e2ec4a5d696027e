using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solnolio.Core.Settings;

/// <summary>
/// One persisted tab pair: a left pane state and, when the tab is linked, a right
/// pane state.
/// </summary>
public sealed class SavedTab
{
    public SavedPane Left { get; set; } = new();
    /// <summary>
    /// Defaults to a pane even for unlinked tabs, so a tab is written with a right pane unless
    /// Right is set to null.
    /// </summary>
    public SavedPane? Right { get; set; } = new();
    public bool Linked { get; set; }
    /// <summary>
    /// Only meaningful when Right is non-null; nothing here ties it to Linked.
    /// </summary>
    public bool RightActive { get; set; }

    /// <summary>
    /// Section keys the user has collapsed in the tab-level person options panel.
    /// </summary>
    public List<string> CollapsedPersonSections { get; set; } = new();

    /// <summary>
    /// Section keys the user has collapsed in the family options panel.
    /// </summary>
    public List<string> CollapsedFamilySections { get; set; } = new();
}

/// <summary>
/// One pane inside a tab. <see cref="Data"/> carries the per-pane camera state
/// (pan/rotation/zoom) for the graph modes and is left null for List mode.
/// </summary>
public sealed class SavedPane
{
    public bool Active { get; set; } = true;
    public bool Configured { get; set; }
    public MapMode Mode { get; set; } = MapMode.List;
    public MapZoomMode ZoomMode { get; set; } = MapZoomMode.Standard;
    /// <summary>
    /// Stays null for List mode, so readers must handle a graph-mode pane whose saved data is
    /// missing.
    /// </summary>
    public SavedCamera? Data { get; set; }
    public bool ShowLocalOptions { get; set; }
    public bool OptionsFlyoutOpen { get; set; }
}

/// <summary>
/// Per-pane Chart/Fan camera state: pan offset, fan rotation, per-mode zoom.
/// </summary>
public sealed class SavedCamera
{
    public double PanX { get; set; }
    public double PanY { get; set; }
    /// <summary>
    /// Default camera values: -90 degrees fan angle, 4 rings, text scales of 1.0, applied whenever
    /// a key is absent from the JSON.
    /// </summary>
    public double FanAngle { get; set; } = -90.0;
    public double FanRingCount { get; set; } = 4.0;
    public double ChartTextScale { get; set; } = 1.0;
    public double FanTextScale { get; set; } = 1.0;
}

/// <summary>
/// Shared tree-view state: the Chart and Fan camera states and the options panel's
/// scroll offset.
/// </summary>
public sealed class SavedTreeView
{
    /// <summary>
    /// Both cameras start non-null, but the property type allows null, so loaded JSON can still
    /// clear them.
    /// </summary>
    public SavedCamera? Chart { get; set; } = new();
    public SavedCamera? Fan { get; set; } = new();
    public double OptionsScroll { get; set; }
}
