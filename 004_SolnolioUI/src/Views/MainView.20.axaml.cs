/*
 * Builds a TextBlock whose text and "type-heading" style class are both bound to values read
 * through change-notifying property accessors. The method creates a context, sets the block as its
 * intermediate root, pushes it as parent, and does all binding setup between BeginInit and
 * EndInit.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using CompiledAvaloniaXaml;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private partial class XamlClosure_33
    {
        public static object Build_47(IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var heading = new TextBlock();
            context.IntermediateRoot = heading;
            ((ISupportInitialize)heading).BeginInit();
            context.PushParent(heading);

            var textBinding = new CompiledBindingExtension(
                new CompiledBindingPathBuilder()
                    .Property(XamlIlHelpers.uua(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
            // The target is set just before ProvideValue and cleared just after, so each binding
            // sees only its own target.
            context.ProvideTargetProperty = TextBlock.TextProperty;
            CompiledBinding text = textBinding.ProvideValue(context);
            context.ProvideTargetProperty = null;
            heading.Bind(TextBlock.TextProperty, text);

            var classBinding = new CompiledBindingExtension(
                new CompiledBindingPathBuilder()
                    .Property(XamlIlHelpers.uuc(), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
            // Style classes have no property object, so the target is given in the "class:" string
            // form.
            context.ProvideTargetProperty = "class:type-heading";
            CompiledBinding isHeading = classBinding.ProvideValue(context);
            context.ProvideTargetProperty = null;
            // Avalonia adds the class while the bound value is true and removes it when it is
            // false.
            heading.BindClass("type-heading", isHeading, null);

            // PopParent balances the earlier PushParent and comes before EndInit, which ends the
            // initialization batch.
            context.PopParent();
            ((ISupportInitialize)heading).EndInit();
            return heading;
        }
    }
}
