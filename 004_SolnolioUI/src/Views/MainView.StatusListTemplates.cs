/*
 * Builds Avalonia templates for two item lists in MainView. Each list gets a factory for a
 * WrapPanel items panel and a data template that shows any item as a TextBlock bound to that
 * item's Status property. The two pairs are identical, and each factory call returns a new
 * template object.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Solnolio.UI.ViewModels;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Platform.Storage;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Nested and private, so only MainView can use these factories.
        /// </summary>
        private static class StatusListTemplates
        {
            public static ITemplate<Panel?> CreateFirstItemsPanel()
            {
                // A WrapPanel lets items flow onto a new row when the width runs out.
                return new FuncTemplate<Panel?>(() => new WrapPanel());
            }

            public static IDataTemplate CreateFirstItemTemplate()
            {
                return new FuncDataTemplate<object>((item, scope) =>
                {
                    TextBlock text = new TextBlock();
                    // The path "Status" resolves against the item set as the TextBlock's
                    // DataContext, so an item without that property leaves the text unset.
                    text.Bind(TextBlock.TextProperty, new Binding("Status"));
                    return text;
                });
            }

            public static ITemplate<Panel?> CreateSecondItemsPanel()
            {
                return new FuncTemplate<Panel?>(() => new WrapPanel());
            }

            public static IDataTemplate CreateSecondItemTemplate()
            {
                return new FuncDataTemplate<object>((item, scope) =>
                {
                    TextBlock text = new TextBlock();
                    text.Bind(TextBlock.TextProperty, new Binding("Status"));
                    return text;
                });
            }
        }
    }
}
