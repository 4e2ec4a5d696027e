using System;

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;

using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia.VisualTree;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

#pragma warning disable CA1001
public partial class FamilyView : UserControl
#pragma warning restore CA1001
{
    public FamilyView()
    {
        InitializeComponent();
        // Posted rather than run at once, so the new child's DataContext and the parent's bounds
        // are in place before they are read.
        ChildrenPanel.Children.CollectionChanged +=
            (_, _) => Dispatcher.UIThread.Post(() => { SyncAincOpen(); ClampWidth(); });
        // Layout has not run yet when attached, so the clamp and the class are posted to run after
        // the current dispatcher work; running now would find zero-width bounds.
        AttachedToVisualTree += (_, _) => Dispatcher.UIThread.Post(() => { SyncAincOpen(); ClampWidth(); });
    }

    private void SyncAincOpen()
    {
        bool anyAinc = false;
        foreach (var child in ChildrenPanel.Children)
        {
            if (child is ChildCard { DataContext: ChildCardViewModel { AncilReplacesName: true } })
            {
                anyAinc = true;
                break;
            }
        }
        FamCard?.Classes.Set("ainc-open", anyAinc);
    }

    private void ClampWidth()
    {
        double? available = null;
        var el = Parent as Control;
        // Walks up to the nearest visual ancestor that has been laid out; ancestors still at zero
        // width are skipped.
        while (el != null && available == null)
        {
            if (el.Bounds.Width > 0)
                available = el.Bounds.Width;
            el = el.GetVisualParent() as Control;
        }
        // At 80 or below, or with no measured ancestor, any clamp would squeeze the card, so the
        // limit is lifted instead.
        if (available == null || available.Value <= 80)
        {
            MaxWidth = double.PositiveInfinity;
            return;
        }
        // Two columns with an 8-unit gap, never under 96: 500 available gives 246, and 150
        // available gives 96.
        var desired = Math.Max(96, (available.Value - 8) / 2);
        if (desired >= 450)
        {
            // Let columns fill available width naturally — no clamp, no gaps
            MaxWidth = double.PositiveInfinity;
        }
        else
        {
            MaxWidth = desired;
        }
    }

    private static Panel BuildChildFamiliesPanel()
    {
        return new StackPanel { Spacing = 4 };
    }

    private Control BuildChildFamilyLink()
    {
        var button = new Button();
        button.Classes.Add("flat");
        button.Classes.Add("child-family-link");
        // The command sits on the hosting UserControl's view model, while this button's
        // DataContext is the child family item.
        button.Bind(Button.CommandProperty, new Binding("DataContext.OpenChildFamilyCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // An empty path passes the item itself as the command parameter.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(AutomationProperties.NameProperty, new Binding("LinkTip"));

        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
        button.Content = grid;

        var icon = new Icon { Size = 14 };
        icon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Family"));
        icon.Bind(ToolTip.TipProperty, new Binding("LinkTip"));
        grid.Children.Add(icon);

        var name = new NameBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(name, 1);
        name.Classes.Add("child-family-name");
        name.Bind(NameBlock.PersonNameProperty, new Binding("PersonName"));
        name.Bind(NameBlock.TextProperty, new Binding("DisplayName"));
        grid.Children.Add(name);

        var chip = new Border();
        Grid.SetColumn(chip, 2);
        chip.Classes.Add("chip");
        chip.Bind(Visual.IsVisibleProperty, new Binding("HasChildren"));
        ToolTip.SetTip(chip, Texts.Family.ChildCountTip);
        var count = new TextBlock();
        count.Bind(TextBlock.TextProperty, new Binding("ChildCountText"));
        chip.Child = count;
        grid.Children.Add(chip);

        return button;
    }
}
