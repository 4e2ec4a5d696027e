/*
 * Builds, in code, the tag chip used by the person view: a button showing a coloured dot and the
 * tag name, whose flyout menu offers a show-everyone row and, below it, colour swatches, a shared
 * hint, rename and remove. Each chip's DataContext is a tag, so the chip and the swatches bind to
 * tag members, while menu commands reach the enclosing UserControl's view model through an
 * ancestor lookup. Every command receives the tag, or the colour choice, as its parameter. Colour
 * choices are laid out by BuildColorPanel and drawn by BuildColorSwatch, which both receive the
 * same service provider.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System;

namespace Solnolio.UI.Views
{
    public partial class PersonView : UserControl
    {
        private partial class TagChipTemplates
        {
            /// <summary>
            /// Returns the chip Button as object. The service provider is used here to find the
            /// root PersonView and is captured for the colour panel and swatch templates.
            /// </summary>
            public static object BuildTagChip(IServiceProvider serviceProvider)
            {
                // Resolves a path against the DataContext of the nearest ancestor UserControl, so
                // menu rows can bind to view-model commands while their own DataContext stays the
                // tag. The lookup follows the logical tree, which reaches the UserControl from the
                // flyout too.
                Binding ViewModelBinding(string path) => new Binding("DataContext." + path)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl), Tree = TreeType.Logical }
                };

                var root = new Button();
                root.Classes.Add("tag-chip");
                ToolTip.SetTip(root, Texts.Tags.TagTip);
                // Screen readers announce the chip by the tag's Name, the same text as its visible
                // label.
                root.Bind(AutomationProperties.NameProperty, new Binding("Name"));

                var flyout = new Flyout { Placement = PlacementMode.BottomEdgeAlignedLeft };
                flyout.FlyoutPresenterClasses.Add("layout-menu");

                var menu = new StackPanel();
                flyout.Content = menu;
                menu.Classes.Add("tag-menu");
                // If there is no IRootObjectProvider, or its root is not a PersonView, no handler
                // is attached: the rows still run their commands, but OnTagMenuClicked never hears
                // of them. With Direct and Bubble, the handler sees clicks raised on the panel
                // itself and clicks bubbling up from any button inside it, swatches included.
                if ((serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject is PersonView view)
                    menu.AddHandler(Button.ClickEvent, view.OnTagMenuClicked, RoutingStrategies.Direct | RoutingStrategies.Bubble);

                var showButton = new Button();
                menu.Children.Add(showButton);
                showButton.Classes.Add("menu-row");
                showButton.Bind(Button.CommandProperty, ViewModelBinding("ShowEveryoneWithTagCommand"));
                // An empty Binding passes the row's own DataContext, the tag, as the command
                // parameter. Rename, remove and each swatch follow the same pattern.
                showButton.Bind(Button.CommandParameterProperty, new Binding());

                var showContent = new StackPanel();
                showButton.Content = showContent;
                showContent.Classes.Add("navitem");
                var filterIcon = new Icon();
                showContent.Children.Add(filterIcon);
                // The icon follows the resource through an observable, so it updates if the
                // resource changes later, for example on a theme switch.
                filterIcon.Bind(Icon.DataProperty, filterIcon.GetResourceObservable("Solnolio.Icon.Filter"));
                showContent.Children.Add(new TextBlock
                {
                    Text = Texts.Tags.ShowEveryone,
                    Margin = new Thickness(10, 0, 0, 0)
                });

                var connectedOptions = new StackPanel();
                menu.Children.Add(connectedOptions);
                // Colour, shared hint, rename and remove all sit in this one panel, so hiding it
                // when CanEdit is false leaves only the show-everyone row.
                connectedOptions.Bind(Visual.IsVisibleProperty, ViewModelBinding("CanEdit"));

                var colorSeparator = new Separator();
                colorSeparator.Classes.Add("menu");
                connectedOptions.Children.Add(colorSeparator);

                var colorHeading = new TextBlock { Text = Texts.Tags.Color };
                colorHeading.Classes.Add("menu-heading");
                connectedOptions.Children.Add(colorHeading);

                var colorChoices = new ItemsControl();
                connectedOptions.Children.Add(colorChoices);
                // Colors has no relative source, so it is read from the tag rather than from the
                // view model.
                colorChoices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Colors"));
                colorChoices.Margin = new Thickness(6, 0, 6, 4);
                // The template lambdas run once per realised panel or item, each building a fresh
                // control. The choice and scope arguments are ignored; a swatch reads its
                // TagColorChoice through the DataContext it inherits.
                colorChoices.ItemsPanel = new FuncTemplate<Panel>(() => (Panel)BuildColorPanel(serviceProvider));
                colorChoices.ItemTemplate = new FuncDataTemplate<TagColorChoice>((choice, scope) => (Control)BuildColorSwatch(serviceProvider));

                var sharedHint = new TextBlock
                {
                    Text = Texts.Tags.Shared,
                    TextWrapping = TextWrapping.Wrap
                };
                sharedHint.Classes.Add("muted");
                sharedHint.Classes.Add("menu-hint");
                connectedOptions.Children.Add(sharedHint);

                var actionSeparator = new Separator();
                actionSeparator.Classes.Add("menu");
                connectedOptions.Children.Add(actionSeparator);

                var renameButton = new Button();
                connectedOptions.Children.Add(renameButton);
                renameButton.Classes.Add("menu-row");
                renameButton.Content = Texts.Tags.Rename;
                renameButton.Bind(Button.CommandProperty, ViewModelBinding("RenameTagCommand"));
                renameButton.Bind(Button.CommandParameterProperty, new Binding());

                var removeButton = new Button();
                connectedOptions.Children.Add(removeButton);
                removeButton.Classes.Add("menu-row");
                removeButton.Bind(Button.CommandProperty, ViewModelBinding("RemoveTagCommand"));
                removeButton.Bind(Button.CommandParameterProperty, new Binding());
                var removeText = new TextBlock();
                removeButton.Content = removeText;
                // Shows the view model's RemoveTagText, not the tag's own Name, because this binding goes
                // through ViewModelBinding.
                removeText.Bind(TextBlock.TextProperty, ViewModelBinding("RemoveTagText"));
                // A long remove text is cut off with an ellipsis instead of widening the row.
                removeText.TextTrimming = TextTrimming.CharacterEllipsis;

                // Setting Flyout makes a click on the chip open this menu, placed below its left
                // edge.
                root.Flyout = flyout;

                var chipContent = new StackPanel();
                root.Content = chipContent;
                chipContent.Orientation = Orientation.Horizontal;
                // The 5-unit spacing only applies while the dot is visible, since a collapsed
                // child takes no space in the panel.
                chipContent.Spacing = 5;

                var dot = new Ellipse();
                chipContent.Children.Add(dot);
                dot.Classes.Add("tag-dot");
                dot.Bind(Shape.FillProperty, new Binding("Dot"));
                // The dot collapses when HasDot is false, so an uncoloured tag shows only its
                // label and no spacing gap.
                dot.Bind(Visual.IsVisibleProperty, new Binding("HasDot"));

                var label = new TextBlock();
                chipContent.Children.Add(label);
                label.Bind(TextBlock.TextProperty, new Binding("Name"));

                return root;
            }

            /// <summary>The colours offered in the tag menu, side by side.</summary>
            public static object BuildColorPanel(IServiceProvider serviceProvider) => new WrapPanel();

            /// <summary>One colour to give the tag: a swatch, ringed when it is the tag's colour now.</summary>
            public static object BuildColorSwatch(IServiceProvider serviceProvider)
            {
                // Each swatch is its own button, so a click both runs SetTagColorCommand and
                // bubbles up to the menu panel's click handler.
                var swatch = new Button { Padding = new Thickness(2), Margin = new Thickness(2) };
                swatch.Classes.Add("flat");
                swatch.Classes.Add("tag-swatch");
                // Adds the "current" class while the choice's IsCurrent is true and removes it
                // when that becomes false, which is what lets a style ring the active colour.
                swatch.BindClass("current", new Binding("IsCurrent"), null!);
                // This is the same ancestor lookup that ViewModelBinding performs. It is written
                // out here because that local function exists only inside BuildTagChip.
                swatch.Bind(Button.CommandProperty, new Binding("DataContext.SetTagColorCommand")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl), Tree = TreeType.Logical }
                });
                // The parameter is the whole TagColorChoice rather than just its Swatch, so the
                // command receives the entire choice.
                swatch.Bind(Button.CommandParameterProperty, new Binding());
                // The tooltip and the automation name both come from the swatch's Name, so each
                // colour is identified in text as well as by its fill.
                swatch.Bind(ToolTip.TipProperty, new Binding("Swatch.Name"));
                swatch.Bind(AutomationProperties.NameProperty, new Binding("Swatch.Name"));
                // The fixed 14 by 14 size keeps every swatch the same size, whatever the tag-dot
                // style sets.
                var dot = new Ellipse { Width = 14, Height = 14 };
                dot.Classes.Add("tag-dot");
                dot.Bind(Shape.FillProperty, new Binding("Swatch.Brush"));
                swatch.Content = dot;
                return swatch;
            }
        }
    }
}
