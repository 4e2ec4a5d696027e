using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Builds a text block whose text and heading style follow the data context.
    /// </summary>
    private static TextBlock BuildHeadingText()
    {
        var textBlock = new TextBlock();
        // Bindings without a source resolve against the element's data context, so text updates
        // whenever the current item changes.
        textBlock.Bind(TextBlock.TextProperty, new Binding("Text"));
        // The class is added only while the bound IsHeading value is true; the third argument null
        // means no fallback, so the class stays off when the binding yields nothing.
        textBlock.BindClass("type-heading", new Binding("IsHeading"), null);
        return textBlock;
    }
}
