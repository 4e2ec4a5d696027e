using Solnolio.UI.Services;
using System.Globalization;
using System.IO;
using Avalonia.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>One of the databases the program knows, as the lists see it.</summary>
public sealed record RecentDatabaseItem(string Path, string Name)
{
   /// <summary>The folder holding the database.</summary>
   public string Folder => System.IO.Path.GetDirectoryName(Path) ?? "";
}

/// <summary>A backup of a database, as a list shows it.</summary>
public sealed record BackupItem(DatabaseBackupInfo Backup)
{
   /// <summary>When it was made, formatted.</summary>
   public string When => Backup.MadeAt.ToLocalTime().ToString("d MMM yyyy HH:mm", CultureInfo.CurrentCulture);

   /// <summary>Its size, formatted.</summary>
   public string Size => DatabasesViewModel.FormatSize(Backup.Size);

   /// <summary>Whether it is the database as it was just before a restore.</summary>
   public bool BeforeRestore => Backup.BeforeRestore;

   /// <summary>Whether it is kept at the second location.</summary>
   public bool InSecondPlace => Backup.InSecondPlace;
}
