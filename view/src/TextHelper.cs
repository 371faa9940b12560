using System.Text.RegularExpressions;

namespace Handelabra.OneDeckDungeon.View
{
    public static class TextHelper
    {
        /// <summary>
        /// Turns each {Icon} template into the sprite of that icon.
        /// </summary>
        public static string ReplaceTemplates(this string text, object context = null) => text == null ? null : Regex.Replace(text, @"\{(\w+)\}", "<sprite name=\"$1\">");
    }
}
