namespace Solnolio.Desktop;

/// <summary>The name this computer goes by, written into a tree's history beside each change made here.</summary>
internal static class ComputerName
{
    public static string Get() => Environment.MachineName;
}
