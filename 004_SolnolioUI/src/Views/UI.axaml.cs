/*
 * Builds a person row in code: a Panel holding two buttons, and the bound IsDeceased flag decides
 * which one shows. When IsDeceased is false, the first button runs ActivateCommand with the row's
 * own data context as its parameter. When it is true, the second button opens a flyout with three
 * entries, and each entry runs the same command with its own sub-object as the parameter. Icons
 * are static resources looked up through the service provider passed to Build_56, so that provider
 * must be able to resolve their keys.
 */
using System;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace Solnolio.UI.Views
{
    /// <summary>
    /// PersonView
    /// </summary>
    public partial class PersonView : UserControl
    {
        private partial class XamlClosure_44
        {
            public static object Build_56(IServiceProvider sp)
            {
                var root = new Panel();

                var activateButton = new Button();
                root.Children.Add(activateButton);
                activateButton.Classes.Add("menu-row");
                // The command is read from the nearest UserControl ancestor's DataContext, not
                // from the row's context. Passing false leaves FallbackValue at its default,
                // unlike the menu items.
                activateButton.Bind(Button.CommandProperty, CreateActivateCommandBinding(false));
                // A Binding with no path yields the whole current data context, so the parameter
                // is the person row itself.
                activateButton.Bind(Button.CommandParameterProperty, new Binding());
                activateButton.Bind(InputElement.IsEnabledProperty, new Binding("CanActivate"));
                activateButton.Bind(ToolTip.TipProperty, new Binding("UnavailableReason"));
                // Without this, a disabled button shows no tooltip, and UnavailableReason would
                // stay hidden exactly when CanActivate is false.
                ToolTip.SetShowOnDisabled(activateButton, true);
                activateButton.Bind(AutomationProperties.NameProperty, new Binding("FullName"));
                // The "!" negates the bound value. Together with the IsDeceased binding on
                // menuButton, this makes the two buttons show in turn.
                activateButton.Bind(Visual.IsVisibleProperty, new Binding("!IsDeceased"));

                var activatePanel = new StackPanel();
                activateButton.Content = activatePanel;
                activatePanel.Classes.Add("navitem");

                var plusIcon = new Icon();
                activatePanel.Children.Add(plusIcon);
                SetIconData(plusIcon, "Solnolio.Icon.Plus", sp);
                plusIcon.Bind(Visual.IsVisibleProperty, new Binding("ShowVolunteerPlus"));

                var linkIcon = new Icon();
                activatePanel.Children.Add(linkIcon);
                SetIconData(linkIcon, "Solnolio.Icon.Link", sp);
                // This is the opposite of plusIcon's binding, so for a boolean ShowVolunteerPlus
                // one of the two icons is visible at a time.
                linkIcon.Bind(Visual.IsVisibleProperty, new Binding("!ShowVolunteerPlus"));

                var activateText = new TextBlock();
                activatePanel.Children.Add(activateText);
                activateText.Bind(TextBlock.TextProperty, new Binding("FullName"));
                activateText.Margin = new Thickness(10, 0, 0, 0);

                var menuButton = new Button();
                root.Children.Add(menuButton);
                menuButton.Classes.Add("menu-row");
                menuButton.Bind(InputElement.IsEnabledProperty, new Binding("CanActivate"));
                menuButton.Bind(ToolTip.TipProperty, new Binding("UnavailableReason"));
                ToolTip.SetShowOnDisabled(menuButton, true);
                menuButton.Bind(AutomationProperties.NameProperty, new Binding("FullName"));
                menuButton.Bind(Visual.IsVisibleProperty, new Binding("IsDeceased"));

                var flyout = new MenuFlyout();
                flyout.Placement = PlacementMode.LeftEdgeAlignedTop;
                // Each path names a member of the row's data context. CreateMenuItem binds the
                // item's header to that member's FullName and its parameter to the member itself.
                flyout.Items.Add(CreateMenuItem("Menu.Activate"));
                flyout.Items.Add(CreateMenuItem("Menu.Volunteer"));
                flyout.Items.Add(CreateMenuItem("Menu.Donate"));
                menuButton.Flyout = flyout;

                var menuDock = new DockPanel();
                menuButton.Content = menuDock;

                var chevronIcon = new Icon();
                menuDock.Children.Add(chevronIcon);
                DockPanel.SetDock(chevronIcon, Dock.Right);
                SetIconData(chevronIcon, "Solnolio.Icon.ChevronRight", sp);
                chevronIcon.Size = 14;
                chevronIcon.Margin = new Thickness(10, 0, 0, 0);

                var menuPanel = new StackPanel();
                menuDock.Children.Add(menuPanel);
                menuPanel.Classes.Add("navitem");

                var menuPlusIcon = new Icon();
                menuPanel.Children.Add(menuPlusIcon);
                // This icon has no visibility binding, so it shows whenever menuButton does.
                SetIconData(menuPlusIcon, "Solnolio.Icon.Plus", sp);

                var menuText = new TextBlock();
                menuPanel.Children.Add(menuText);
                menuText.Bind(TextBlock.TextProperty, new Binding("FullName"));
                menuText.Margin = new Thickness(10, 0, 0, 0);

                return root;
            }

            private static MenuItem CreateMenuItem(string entryPath)
            {
                var menuItem = new MenuItem();
                // With FallbackValue null, a path that can't be resolved, such as a null
                // Menu.Donate, gives a null header instead of leaving the property unset.
                menuItem.Bind(MenuItem.HeaderProperty, new Binding(entryPath + ".FullName") { FallbackValue = null });
                menuItem.Bind(MenuItem.CommandParameterProperty, new Binding(entryPath) { FallbackValue = null });
                menuItem.Bind(MenuItem.CommandProperty, CreateActivateCommandBinding(true));
                return menuItem;
            }

            /// <summary>
            /// Called with true for flyout items and false for the row button. Both cases search
            /// upward for the first UserControl and read ActivateCommand from its DataContext.
            /// </summary>
            private static Binding CreateActivateCommandBinding(bool nullFallback)
            {
                var binding = new Binding("DataContext.ActivateCommand")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(UserControl)
                    }
                };
                if (nullFallback)
                {
                    binding.FallbackValue = null;
                }
                return binding;
            }

            private static void SetIconData(Icon icon, string resourceKey, IServiceProvider sp)
            {
                // ProvideValue resolves the key through sp once. The result is stored with
                // SetValue as a fixed value, not as a binding.
                icon.SetValue(Icon.DataProperty, new StaticResourceExtension(resourceKey).ProvideValue(sp));
            }
        }
    }
}
