#pragma warning disable CS1591, CS0169, CS0414, CS0649
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace CompiledAvaloniaXaml
{
    public partial class IconsXaml {
        /// <summary>
        /// Declared unsafe because each registration below takes the address of a static method as
        /// a C# function pointer and casts it to nint, which the language only permits in an unsafe
        /// context. The pointer type fixes the shape of every build method: each Build_N must be
        /// static, take an IServiceProvider and return object, or taking its address does not
        /// compile. The dictionary argument is filled in place and nothing is returned, so a caller
        /// that wants a new dictionary goes through BuildIcons instead.
        /// </summary>
        public static unsafe void PopulateIcons(global::System.IServiceProvider serviceProvider, global::Avalonia.Controls.ResourceDictionary dictionary) {
            // A single context object is made here and passed to all 84 factories below. Every
            // factory therefore shares the same service provider, the same object array holding
            // awl.Singleton, the root set on the next lines and the name scope completed at the
            // end. The string names the Icons.axaml resource in the Solnolio.UI assembly that this
            // dictionary comes from. Building a second context per entry would split that shared
            // state apart.
            var context = new global::XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary>(serviceProvider,
            new object[]
            {
                awl.Singleton,
            },
            "avares://Solnolio.UI/Themes/Icons.axaml");
            // Both roots are set to the dictionary before any factory is registered. The factories
            // capture this same context object, so it must already point at the dictionary by the
            // time any of them runs, which can be long after this method returns.
            context.RootObject = dictionary;
            // The intermediate root is set to the same dictionary as the root object. The
            // dictionary is the only object this method creates entries in, so there is no
            // separate intermediate object.
            context.IntermediateRoot = dictionary;
            // root and target are extra names for the same dictionary reference, not copies of it.
            // target is the one that receives the entries. root is the one tested for a name scope
            // once all entries are in.
            var root = dictionary;
            var target = dictionary;
            // target already has the static type ResourceDictionary, so this cast yields the same
            // object. It is null only when the dictionary argument is null. In that case the
            // capacity step below is skipped, and the first AddDeferred call on target then throws
            // a NullReferenceException before any entry is added.
            var targetDictionary = target as global::Avalonia.Controls.ResourceDictionary;
            // Capacity is raised to the current count plus the 84 entries added below, so the
            // additions do not have to grow storage partway through. For example, an empty
            // dictionary from BuildIcons is sized for 84 entries. A dictionary that already holds
            // 10 entries is sized for 94. This only reserves space, so a figure that drifts from
            // the real number of entries changes performance, not which keys end up present.
            if (targetDictionary != null) targetDictionary.EnsureCapacity(targetDictionary.Count+84);
            // Each entry is registered as deferred, so its factory does not run here. The icon
            // object is only created the first time its key is looked up, and icons that no screen
            // requests are never built. The key text is what screens use to find the icon, so
            // renaming a key breaks every lookup that uses the old name. Each key is paired with
            // exactly one numbered build method, Build_1 here through Build_84 on the last entry.
            // Changing the pairing shows a different drawing under the same key without any error.
            // The Build_N numbers run in the same order as the keys, so inserting an icon in the
            // middle means checking every pairing below it. All keys share the Solnolio.Icon.
            // prefix, which keeps them apart from other resources merged into the same lookup
            // chain.
            target.AddDeferred("Solnolio.Icon.Othala", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_1, context));
            // Counting from Othala as entry 1, Person is entry 2 and uses Build_2. The same count
            // checks any line below: Settings is entry 30 with Build_30, and Crop is entry 84 with
            // Build_84.
            target.AddDeferred("Solnolio.Icon.Person", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_2, context));
            target.AddDeferred("Solnolio.Icon.Family", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_3, context));
            target.AddDeferred("Solnolio.Icon.Research", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_4, context));
            // Keys are string keys in the dictionary, so lookups match the whole key exactly and
            // by case. Looking up the Research key never finds this ResearchAdd entry, and a key
            // spelled with different casing finds neither.
            target.AddDeferred("Solnolio.Icon.ResearchAdd", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_5, context));
            target.AddDeferred("Solnolio.Icon.Tree", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_6, context));
            target.AddDeferred("Solnolio.Icon.Place", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_7, context));
            target.AddDeferred("Solnolio.Icon.Sources", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_8, context));
            target.AddDeferred("Solnolio.Icon.Media", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_9, context));
            target.AddDeferred("Solnolio.Icon.Statistics", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_10, context));
            target.AddDeferred("Solnolio.Icon.Tools", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_11, context));
            target.AddDeferred("Solnolio.Icon.Duplicates", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_12, context));
            target.AddDeferred("Solnolio.Icon.Islands", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_13, context));
            target.AddDeferred("Solnolio.Icon.RelationshipCalculator", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_14, context));
            target.AddDeferred("Solnolio.Icon.BrickWalls", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_15, context));
            target.AddDeferred("Solnolio.Icon.LivingStatus", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_16, context));
            target.AddDeferred("Solnolio.Icon.Problems", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_17, context));
            target.AddDeferred("Solnolio.Icon.UnusedRecords", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_18, context));
            target.AddDeferred("Solnolio.Icon.CheckDatabase", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_19, context));
            target.AddDeferred("Solnolio.Icon.PedigreeCollapse", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_20, context));
            target.AddDeferred("Solnolio.Icon.CensusGrid", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_21, context));
            target.AddDeferred("Solnolio.Icon.DateCalculator", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_22, context));
            target.AddDeferred("Solnolio.Icon.SurnameVariants", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_23, context));
            target.AddDeferred("Solnolio.Icon.CleanUpStorage", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_24, context));
            target.AddDeferred("Solnolio.Icon.Database", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_25, context));
            target.AddDeferred("Solnolio.Icon.Synced", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_26, context));
            // The four sync keys, Synced, Syncing, SyncOff and SyncAttention, are separate entries
            // with separate build methods, Build_26 through Build_29. A screen that moves between
            // these states looks up a different key each time. Each key's object is built on its
            // own first lookup.
            target.AddDeferred("Solnolio.Icon.Syncing", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_27, context));
            target.AddDeferred("Solnolio.Icon.SyncOff", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_28, context));
            target.AddDeferred("Solnolio.Icon.SyncAttention", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_29, context));
            target.AddDeferred("Solnolio.Icon.Settings", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_30, context));
            target.AddDeferred("Solnolio.Icon.ChevronDown", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_31, context));
            target.AddDeferred("Solnolio.Icon.Table", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_32, context));
            target.AddDeferred("Solnolio.Icon.Timeline", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_33, context));
            target.AddDeferred("Solnolio.Icon.HistoricalEvents", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_34, context));
            target.AddDeferred("Solnolio.Icon.OnlineSearches", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_35, context));
            target.AddDeferred("Solnolio.Icon.Tags", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_36, context));
            target.AddDeferred("Solnolio.Icon.Globe", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_37, context));
            target.AddDeferred("Solnolio.Icon.Home", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_38, context));
            target.AddDeferred("Solnolio.Icon.Legend", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_39, context));
            target.AddDeferred("Solnolio.Icon.Star", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_40, context));
            target.AddDeferred("Solnolio.Icon.ChevronLeft", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_41, context));
            // ChevronLeft and ChevronRight sit next to each other with consecutive methods,
            // Build_41 and Build_42. Swapping just these two numbers would mirror the arrows on
            // every screen that uses them, and nothing would report it.
            target.AddDeferred("Solnolio.Icon.ChevronRight", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_42, context));
            target.AddDeferred("Solnolio.Icon.ExpandAll", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_43, context));
            target.AddDeferred("Solnolio.Icon.CollapseAll", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_44, context));
            target.AddDeferred("Solnolio.Icon.Plus", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_45, context));
            target.AddDeferred("Solnolio.Icon.Minus", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_46, context));
            target.AddDeferred("Solnolio.Icon.Check", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_47, context));
            target.AddDeferred("Solnolio.Icon.Open", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_48, context));
            target.AddDeferred("Solnolio.Icon.Close", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_49, context));
            target.AddDeferred("Solnolio.Icon.Import", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_50, context));
            target.AddDeferred("Solnolio.Icon.Export", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_51, context));
            target.AddDeferred("Solnolio.Icon.Print", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_52, context));
            target.AddDeferred("Solnolio.Icon.Copy", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_53, context));
            target.AddDeferred("Solnolio.Icon.Edit", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_54, context));
            target.AddDeferred("Solnolio.Icon.Warning", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_55, context));
            target.AddDeferred("Solnolio.Icon.Calendar", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_56, context));
            target.AddDeferred("Solnolio.Icon.Restore", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_57, context));
            target.AddDeferred("Solnolio.Icon.Undo", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_58, context));
            target.AddDeferred("Solnolio.Icon.Redo", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_59, context));
            target.AddDeferred("Solnolio.Icon.Trash", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_60, context));
            target.AddDeferred("Solnolio.Icon.Link", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_61, context));
            target.AddDeferred("Solnolio.Icon.External", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_62, context));
            target.AddDeferred("Solnolio.Icon.Switch", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_63, context));
            target.AddDeferred("Solnolio.Icon.Partners", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_64, context));
            target.AddDeferred("Solnolio.Icon.Fit", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_65, context));
            target.AddDeferred("Solnolio.Icon.Filter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_66, context));
            target.AddDeferred("Solnolio.Icon.Options", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_67, context));
            target.AddDeferred("Solnolio.Icon.Lock", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_68, context));
            // ResizeGrip here and Grip a few lines below are different keys with different build
            // methods, Build_69 and Build_72. Because lookups match the whole key, one name never
            // falls back to the other.
            target.AddDeferred("Solnolio.Icon.ResizeGrip", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_69, context));
            target.AddDeferred("Solnolio.Icon.Search", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_70, context));
            target.AddDeferred("Solnolio.Icon.Split", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_71, context));
            target.AddDeferred("Solnolio.Icon.Grip", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_72, context));
            target.AddDeferred("Solnolio.Icon.Overview", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_73, context));
            target.AddDeferred("Solnolio.Icon.Note", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_74, context));
            target.AddDeferred("Solnolio.Icon.Document", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_75, context));
            target.AddDeferred("Solnolio.Icon.Audio", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_76, context));
            target.AddDeferred("Solnolio.Icon.Video", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_77, context));
            target.AddDeferred("Solnolio.Icon.Play", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_78, context));
            target.AddDeferred("Solnolio.Icon.MissingFile", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_79, context));
            target.AddDeferred("Solnolio.Icon.RotateLeft", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_80, context));
            target.AddDeferred("Solnolio.Icon.RotateRight", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_81, context));
            target.AddDeferred("Solnolio.Icon.ZoomIn", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_82, context));
            target.AddDeferred("Solnolio.Icon.ZoomOut", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_83, context));
            // Crop is the last of the 84 entries. Its Build_84 matches the 84 reserved on the
            // capacity line above. Adding or removing an icon means changing that figure and this
            // final number together so they stay in step.
            target.AddDeferred("Solnolio.Icon.Crop", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate* <global::System.IServiceProvider, object>)&XamlClosure_3.Build_84, context));
            // The name scope is attached only when root is a StyledElement. If the test fails,
            // nothing is attached to the dictionary, but the scope still lives on the context that
            // every registered factory holds.
            if (root is global::Avalonia.StyledElement styledElement) global::Avalonia.Controls.NameScope.SetNameScope(styledElement, context.AvaloniaNameScope);
            // Complete runs after every AddDeferred call above. The scope is therefore marked
            // finished only once the full set of keys is in the dictionary. The factories that run
            // later at lookup time all reach this same, already completed scope through the shared
            // context.
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Each call creates a new dictionary and, through PopulateIcons, a new context. Two calls
        /// therefore give two independent dictionaries, and an entry built in one is not visible
        /// through the other. The service provider is passed through unchanged.
        /// </summary>
        public static global::Avalonia.Controls.ResourceDictionary BuildIcons(global::System.IServiceProvider serviceProvider) {
            var dictionary = new global::Avalonia.Controls.ResourceDictionary();
            // The dictionary is empty at this point, so the capacity step inside PopulateIcons
            // reserves exactly 84 entries (0 + 84). No key can clash with an earlier one.
            PopulateIcons(serviceProvider, dictionary);
            // The returned dictionary holds all 84 keys, but none of the icon objects has been
            // built yet. Each one is created by its factory on its first lookup.
            return dictionary;
        }
    }
}
