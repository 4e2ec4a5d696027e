/*
 * Exposes one check result row. Title and Outcome raise change notices, while the remaining flags
 * are computed on each read from the damages list, the notice text and the damage entry.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels
{
    public partial class CheckRow : ObservableObject
    {
        private string title;
        private string outcome;

        public bool IsOk => damages.Count == 0;
        public bool HasProblems => damages.Count > 0;
        public bool IsSkipped => noticeText != null;
        public string Title { get => title; set => SetProperty(ref title, value); }
        public IReadOnlyList<string> Examples => damages;
        public bool IsDamage => damageEntry is not null;
        /// <summary>
        /// CanLocate is false when damageEntry is null, because the null-conditional yields null.
        /// </summary>
        public bool CanLocate => damageEntry?.MediaRequest is not null;
        public string Outcome { get => outcome; set => SetProperty(ref outcome, value); }
    }
}
