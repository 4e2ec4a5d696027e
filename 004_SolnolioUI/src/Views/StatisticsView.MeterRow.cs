/*
 * Builds in code a row that shows one statistic as a wrapping label, a value and a full-width bar,
 * plus a panel template that lays items out in a CardGridPanel. Bindings use the paths Label,
 * Percent, Share and Detail against each row's data context.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Solnolio.Core;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class StatisticsView : UserControl
{
    /// <summary>
    /// The template accepts any item and ignores its arguments, so each row is built fresh and gets
    /// its values only through the bindings below.
    /// </summary>
    private static readonly IDataTemplate MeterRowTemplate = new FuncDataTemplate<object>((_, _) => BuildMeterRow());

    private static readonly ITemplate<Panel?> CardGridPanelTemplate = new FuncTemplate<Panel?>(() => new CardGridPanel());

    private static Control BuildMeterRow()
    {
        // The label column takes the leftover width while the value column sizes to its text. The
        // second row holds the bar.
        var meter = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            ColumnSpacing = 12
        };
        meter.Classes.Add("stats-meter");
        meter.Bind(ToolTip.TipProperty, new Binding("Detail"));

        var label = new TextBlock { TextWrapping = TextWrapping.Wrap };
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        meter.Children.Add(label);

        var value = new TextBlock();
        Grid.SetColumn(value, 1);
        value.Classes.Add("stats-value");
        value.Bind(TextBlock.TextProperty, new Binding("Percent"));
        meter.Children.Add(value);

        var bar = new ShareBar();
        Grid.SetRow(bar, 1);
        // Spanning both columns makes the bar as wide as the label and value together.
        Grid.SetColumnSpan(bar, 2);
        bar.Classes.Add("meter");
        bar.Bind(ShareBar.ValueProperty, new Binding("Share"));
        meter.Children.Add(bar);

        return meter;
    }
}
