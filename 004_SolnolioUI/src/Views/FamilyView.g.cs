#pragma warning disable 1591

namespace Solnolio.UI.Views {
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Avalonia;
    using Avalonia.Animation;
    using Avalonia.Animation.Easings;
    using Avalonia.Controls;
    using Avalonia.Controls.Documents;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Data.Converters;
    using Avalonia.Interactivity;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.Styling;
    using Avalonia.Media;
    using Avalonia.Media.Imaging;
    using Avalonia.Styling;
    using Solnolio.UI.ViewModels;
    
    
    /// <summary>
    /// FamilyView
    /// </summary>
    public partial class FamilyView : global::Avalonia.Controls.UserControl {
        private partial class XamlClosure_25 {
            public static global::System.Object Build_10(global::System.IServiceProvider serviceProvider) {
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> context = CreateContext(serviceProvider);
                context.IntermediateRoot = new global::Avalonia.Controls.Button();
                global::System.Object root = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
                global::Avalonia.Controls.Button button = ((global::Avalonia.Controls.Button)(root));
                context.PushParent(button);
                global::System.Object rootToEnd = root;
                global::Avalonia.Controls.Button buttonTarget = button;
                global::Avalonia.Controls.Button classTarget = button;
                classTarget.Classes.Add("outlined");
                classTarget.Classes.Add("family-link");
                global::Avalonia.Controls.Button commandTarget = buttonTarget;
                global::Avalonia.StyledProperty<global::System.Windows.Input.ICommand> commandProperty = global::Avalonia.Controls.Button.CommandProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension commandBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(global::Avalonia.Controls.UserControl), 0).Property((Avalonia.Data.Core.IPropertyInfo)global::Avalonia.StyledElement.DataContextProperty, new System.Func<System.WeakReference<System.Object>, Avalonia.Data.Core.IPropertyInfo, Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)).TypeCast<Solnolio.UI.ViewModels.FamilyViewModel>().Property(CompiledAvaloniaXaml.XamlIlHelpers.tis(), new System.Func<System.WeakReference<System.Object>, Avalonia.Data.Core.IPropertyInfo, Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> commandContext = context;
                context.ProvideTargetProperty = global::Avalonia.Controls.Button.CommandProperty;
                global::Avalonia.Data.CompiledBinding commandValue = commandBinding.ProvideValue(commandContext);
                context.ProvideTargetProperty = null;
                commandTarget.Bind(commandProperty, commandValue);
                global::Avalonia.Controls.Button parameterTarget = buttonTarget;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension parameterBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> parameterContext = context;
                context.ProvideTargetProperty = (Avalonia.StyledProperty<System.Object>)global::Avalonia.Controls.Button.CommandParameterProperty;
                global::Avalonia.Data.CompiledBinding parameterValue = parameterBinding.ProvideValue(parameterContext);
                context.ProvideTargetProperty = null;
                CompiledAvaloniaXaml.XamlDynamicSetters.acgp(parameterTarget, parameterValue);
                global::Avalonia.Controls.Button tipTarget = buttonTarget;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension tipBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.tiv(), new System.Func<System.WeakReference<System.Object>, Avalonia.Data.Core.IPropertyInfo, Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> tipContext = context;
                context.ProvideTargetProperty = Avalonia.Controls.ToolTip.TipProperty;
                global::Avalonia.Data.CompiledBinding tipValue = tipBinding.ProvideValue(tipContext);
                context.ProvideTargetProperty = null;
                CompiledAvaloniaXaml.XamlDynamicSetters.acgn(tipTarget, tipValue);
                global::Avalonia.Controls.Button nameTarget = buttonTarget;
                global::Avalonia.AttachedProperty<global::System.String> nameProperty = global::Avalonia.Automation.AutomationProperties.NameProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension nameBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.tiv(), new System.Func<System.WeakReference<System.Object>, Avalonia.Data.Core.IPropertyInfo, Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> nameContext = context;
                context.ProvideTargetProperty = Avalonia.Automation.AutomationProperties.NameProperty;
                global::Avalonia.Data.CompiledBinding nameValue = nameBinding.ProvideValue(nameContext);
                context.ProvideTargetProperty = null;
                nameTarget.Bind(nameProperty, nameValue);
                global::Avalonia.Controls.Button contentTarget = buttonTarget;
                global::Avalonia.Controls.TextBlock label = new global::Avalonia.Controls.TextBlock();
                global::Avalonia.Controls.TextBlock labelRef = label;
                ((global::System.ComponentModel.ISupportInitialize)(label)).BeginInit();
                contentTarget.Content = label;
                global::Avalonia.Controls.TextBlock labelToEnd = labelRef;
                global::Avalonia.Controls.TextBlock labelParent = labelToEnd;
                context.PushParent(labelParent);
                global::Avalonia.Controls.TextBlock textTarget = labelParent;
                global::Avalonia.StyledProperty<System.String> textProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension textBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(CompiledAvaloniaXaml.XamlIlHelpers.tiy(), new System.Func<System.WeakReference<System.Object>, Avalonia.Data.Core.IPropertyInfo, Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)).Build());
                global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Solnolio.UI.Views.FamilyView> textContext = context;
                context.ProvideTargetProperty = Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding textValue = textBinding.ProvideValue(textContext);
                context.ProvideTargetProperty = null;
                textTarget.Bind(textProperty, textValue);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(labelToEnd)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(rootToEnd)).EndInit();
                return root;
            }
        }
    }
}
