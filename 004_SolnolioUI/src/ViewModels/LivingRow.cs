using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>One line of the living page: who — by their name as it reads, see <see cref="NameParts"/> — what is wrong, and what can be done about it.</summary>
public sealed record LivingRow(LivingFinding Finding, NameParts Name, string? Life, string Problem, string? Fix)
{
    /// <summary>
    /// Redeclared as a get-only property, so a row's finding is fixed once made.
    /// </summary>
    public LivingFinding Finding { get; } = Finding;
    public Guid Id => Finding.Id;
    /// <summary>Whether there is a life story to show.</summary>
    public bool HasLife => Life is not null;
    /// <summary>Whether a fix can be offered: not for an undecided issue, nor for a locked one.</summary>
    public bool HasFix => Finding.Issue != LivingIssue.Undecided && !Finding.Locked;
    public bool IsUndecided => Finding.Issue == LivingIssue.Undecided && !Finding.Locked;
    public bool IsLocked => Finding.Locked;
}
