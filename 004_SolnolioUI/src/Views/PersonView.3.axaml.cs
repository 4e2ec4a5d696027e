/*
 * Builds the visual row for one person entry in a people filter list: a two-column grid whose left
 * column holds a dock panel with a kin marker, a score mark and a name block, and whose right
 * column shows life text. Each control binds to a property of its data context by name. A
 * PeopleFilterChoice must therefore be the data context for the row to fill in. Build_5 wraps
 * Build_6 in a data template for such items.
 */
using System;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Solnolio.Core.Names;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private partial class XamlClosure_44
    {
        public static object Build_4(IServiceProvider serviceProvider)
        {
            var grid = new Grid();
            grid.Classes.Add("people-row");
            // The auto column takes only the width the life text needs, and the star column gets
            // the rest.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto))
            };
            grid.Bind(AutomationProperties.NameProperty, new Binding(nameof(PeopleFilterChoice.QrText)));

            var dockPanel = new DockPanel();
            grid.Children.Add(dockPanel);

            var kinMarker = new KinMarker();
            dockPanel.Children.Add(kinMarker);
            DockPanel.SetDock(kinMarker, Dock.Left);
            kinMarker.Bind(KinMarker.PersonIdProperty, new Binding(nameof(PeopleFilterChoice.PersonId)));

            var scoreMark = new ScoreMark();
            dockPanel.Children.Add(scoreMark);
            DockPanel.SetDock(scoreMark, Dock.Left);
            scoreMark.Bind(ScoreMark.PersonIdProperty, new Binding(nameof(PeopleFilterChoice.PersonId)));

            var nameBlock = new NameBlock();
            dockPanel.Children.Add(nameBlock);
            nameBlock.Bind(NameBlock.PersonNameProperty, new Binding(nameof(PeopleFilterChoice.PersonName)));
            nameBlock.Bind(NameBlock.TextProperty, new Binding(nameof(PeopleFilterChoice.QrText)));
            // This has no dock set, so as the dock panel's last child it fills the space left
            // after the two left-docked markers.
            nameBlock.Order = NameOrder.FirstLast;

            var lifeText = new TextBlock();
            grid.Children.Add(lifeText);
            Grid.SetColumn(lifeText, 1);
            lifeText.Classes.Add("people-life");
            lifeText.Bind(TextBlock.TextProperty, new Binding(nameof(PeopleFilterChoice.LifeText)));

            return grid;
        }

        public static object Build_5(IServiceProvider serviceProvider)
        {
            // Both template arguments are ignored, so each item gets a new control from Build_6,
            // built with the captured service provider.
            return new FuncDataTemplate<PeopleFilterChoice>((_, _) => (Control)Build_6(serviceProvider));
        }
    }
}
