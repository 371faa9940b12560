using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// The text and rule of an effect on a card, a dungeon floor, the boss, a potion or a hero.
    /// Controller names the class that carries it out ("HealDamageEffect" for
    /// HealDamageEffectController); the other values of its JSON are that class's constructor
    /// arguments.
    /// </summary>
    [System.Serializable]
    public class Effect : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string ShortBody { get; set; }
        public string Controller { get; set; }
        public Effect? ChildEffect { get; set; }
        public ChildEffectPolicy ChildEffectPolicy { get; set; }

        [JsonExtensionData]
        public Dictionary<string, JsonElement> Parameters { get; set; }

        /// <summary>
        /// Values the effect keeps while the game goes on.
        /// </summary>
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    [System.Serializable]
    public class HeroicFeat : Effect
    {
        public int PotionTokens { get; set; }
    }

    [System.Serializable]
    public class Condition
    {
        public ConditionType ConditionType { get; set; }
    }
}
