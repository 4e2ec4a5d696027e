/*
 * Treats a double-tap on the release root as pressing the first joystick's A button, forwarding
 * that code to the object resolved from the tapped control.
 */
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia.Rendering.Composition;
using System.Net.Http;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Solnolio.Core.Contracts;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// If ConfigFrom returns null, the null check skips Handle, so the tap is ignored.
    /// </summary>
    private void OnTvReleaseRootDoubleTapped(object? sender, TappedEventArgs e) { if (ConfigFrom(sender) is { } c) c.Handle(BtnCodes.JOY1_A); }
}
