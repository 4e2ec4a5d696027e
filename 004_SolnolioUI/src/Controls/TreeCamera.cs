using Avalonia;

namespace Solnolio.UI.Controls;

/// <summary>Where a tree view stands: the <see cref="FocusId"/> it is centred on, its zoom and its centre.</summary>
public readonly record struct TreeCamera(Guid FocusId, double Zoom, Point Center);
