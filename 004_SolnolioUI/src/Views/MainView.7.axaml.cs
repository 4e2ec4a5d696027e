using CommunityToolkit.Mvvm.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Threading;
using Avalonia.Interactivity;
using Avalonia.Input;

using Solnolio.Core;
using Solnolio.Core.Services;
using Solnolio.Core.Services.Email;
using Solnolio.Core.Services.Interfaces;
using Solnolio.Core.Services.Logging;
using Solnolio.Core.Services.Media;
using Solnolio.Core.Services.Storage;
using Solnolio.Core.Services.Download;

using Solnolio.UI.Services;
using Solnolio.UI.Services.MessageDialog;
using Solnolio.UI.ViewModels;
using System.ComponentModel;
using Solnolio.UI.Views;
using Solnolio.Graph;
using Solnolio.Core.Services.Subtitles;
using Solnolio.Core.Models.Media.Playback;
using System.Reflection.Metadata;
using Avalonia.Layout;
using Solnolio.Core.Services.Webshare;
using System.Net.Http;
using System.Text.Json;

namespace Solnolio.UI.Views;


public partial class MainView : UserControl
{
    // Items panel that flows its children onto new rows when space runs out.
    private static readonly ITemplate<Panel?> WrapItemsPanel =
        new FuncTemplate<Panel?>(() => new WrapPanel());

    // Item showing a label with a tooltip, both bound to the item.
    private static readonly FuncDataTemplate<object> LabelWithTipTemplate =
        new((_, _) =>
        {
            // A new TextBlock is built on every call because a control can have only one parent,
            // so one instance cannot be shared across items.
            var text = new TextBlock();
            // The template is typed as object, so the path is resolved at runtime; an item without
            // Name shows empty text.
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            text.Bind(ToolTip.TipProperty, new Binding("Description"));
            return text;
        });

    // Item showing only a bound label.
    private static readonly FuncDataTemplate<object> LabelTemplate =
        new((_, _) =>
        {
            var text = new TextBlock();
            // This reads Title, not Name, so items need that property.
            text.Bind(TextBlock.TextProperty, new Binding("Title"));
            return text;
        });
}
