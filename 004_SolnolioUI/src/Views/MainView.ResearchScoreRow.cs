/*
 * Builds one score row in code, binding each part to properties of the row's data context. A
 * three-column grid holds a state badge, a label with an optional detail line, and a points
 * figure. Style classes and visibility bindings, not code, decide how each state looks.
 */
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private Control BuildScoreRow()
    {
        var row = new Grid();
        row.Classes.Add("score-row");
        // The whole row also takes the "skipped" class, so styles can dim every part of a skipped
        // item.
        row.BindClass("skipped", new Binding("IsSkipped"), null);
        // The badge and points columns size to their content, and the middle column takes the
        // remaining width, which lets the label and detail text wrap.
        row.ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto");
        row.Bind(AutomationProperties.NameProperty, new Binding("AutomationName"));

        var state = new Border();
        state.Classes.Add("score-state");
        // One class per state flag lets styles colour the badge.
        state.BindClass("done", new Binding("IsDone"), null);
        state.BindClass("partial", new Binding("IsPartial"), null);
        state.BindClass("missing", new Binding("IsMissing"), null);
        state.BindClass("skipped", new Binding("IsSkipped"), null);
        state.Bind(ToolTip.TipProperty, new Binding("State"));

        var checkIcon = new Icon();
        checkIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Check"));
        checkIcon.Size = 12;
        checkIcon.Bind(Visual.IsVisibleProperty, new Binding("IsDone"));

        var dot = new Border();
        dot.Classes.Add("score-dot");
        dot.Bind(Visual.IsVisibleProperty, new Binding("IsPartial"));

        var skipIcon = new Icon();
        skipIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Minus"));
        skipIcon.Size = 10;
        skipIcon.Bind(Visual.IsVisibleProperty, new Binding("IsSkipped"));

        // The Panel stacks all three glyphs in the same spot, and their IsVisible bindings choose
        // which one shows. In the missing state none of IsDone, IsPartial or IsSkipped is true, so
        // the badge stays empty.
        state.Child = new Panel { Children = { checkIcon, dot, skipIcon } };
        row.Children.Add(state);

        var texts = new StackPanel { Spacing = 1 };
        Grid.SetColumn(texts, 1);

        var label = new TextBlock();
        label.Classes.Add("score-label");
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        label.TextWrapping = TextWrapping.Wrap;
        texts.Children.Add(label);

        var detail = new TextBlock();
        detail.Classes.Add("muted");
        detail.Classes.Add("small");
        detail.Bind(TextBlock.TextProperty, new Binding("Detail"));
        // Hiding the detail line when HasDetail is false keeps an empty line from adding height to
        // the row.
        detail.Bind(Visual.IsVisibleProperty, new Binding("HasDetail"));
        detail.TextWrapping = TextWrapping.Wrap;
        texts.Children.Add(detail);

        row.Children.Add(texts);

        var points = new TextBlock();
        Grid.SetColumn(points, 2);
        points.Classes.Add("score-points");
        points.Bind(TextBlock.TextProperty, new Binding("PointsText"));
        row.Children.Add(points);

        return row;
    }
}
