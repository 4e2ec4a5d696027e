using Solnolio.Core.Localization;
using Solnolio.Core.Names;

namespace Solnolio.UI.ViewModels;
