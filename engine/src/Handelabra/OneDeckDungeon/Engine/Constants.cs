using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine
{
    public static class Constants
    {
        /// <summary>
        /// Every hero of the content data.
        /// </summary>
        public static IEnumerable<string> CanonicalHeroIdentifiers => Content.Load().Heroes.Select(h => h.Identifier).ToList();
    }
}
