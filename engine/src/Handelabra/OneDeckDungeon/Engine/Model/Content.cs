using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// The cards of every hero, dungeon and encounter, read from Content.json. Each load gives
    /// new objects, so every game owns its own cards.
    /// </summary>
    public class Content
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        public List<HeroCard> Heroes { get; set; }
        public List<DungeonCard> Dungeons { get; set; }
        public List<EncounterCard> Encounters { get; set; }
        public List<Level> Levels { get; set; }
        public List<Potion> Potions { get; set; }
        public List<Checklist> Checklists { get; set; }
        public StairsCard Stairs { get; set; }
        public Dictionary<DieType, int> Supply { get; set; }

        public static Content Load()
        {
            using (var stream = typeof(Content).Assembly.GetManifestResourceStream("Content.json"))
            {
                return JsonSerializer.Deserialize<Content>(stream, Options);
            }
        }
    }
}
