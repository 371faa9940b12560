/*
 * Ties a hero card to the engine. The constructor registers controllers for the card's innate,
 * talent and basic skills and builds its heroic feat controller. The other members either read
 * live values from the card model or look up the controllers of its zones. SkillControllers and
 * DiceToGather are rebuilt on each read, so they follow the current items and gained skills.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class HeroCardController : CardController
    {
        public HeroCardController(GameController gameController, HeroCard heroCard) : base(gameController, heroCard)
        {
            this.InnateSkillController = this.GameController.Add(new SkillController(gameController, heroCard.InnateSkill));
            this.TalentSkillControllers = heroCard.TalentSkills.Select(s => this.GameController.Add(new SkillController(gameController, s))).ToList();
            // A hero card may have no basic skill card; the controller is then null, and
            // BasicSkillController below yields null as well.
            this.BasicSkillCardController = heroCard.BasicSkillCard == null ? null : this.GameController.Add(new BasicSkillCardController(gameController, heroCard.BasicSkillCard));
            // The feat controller is created with this hero as its source and cast to
            // HeroicFeatController, so the cast throws if the card's feat yields another kind of
            // controller.
            this.HeroicFeatController = (HeroicFeatController)EffectController.Create(gameController, heroCard.HeroicFeat, this);
        }

        private HeroCard HeroCard => (HeroCard)this.Card;

        /// <summary>
        /// 1 for the solo side, 2 for the two-hero side.
        /// </summary>
        public int CardSide => this.HeroCard.CardSide;
        public int Health => this.HeroCard.Side.Health;
        public int Wounds => this.HeroCard.Wounds;
        public int NumberOfPoisonTokens => this.HeroCard.Tokens.PoisonTokens;

        public LocationController DicePool => FindLocationController(this.HeroCard.DicePool);
        public LocationController ItemLocation => FindLocationController(this.HeroCard.ItemLocation);
        public LocationController SkillLocation => FindLocationController(this.HeroCard.SkillLocation);
        public LocationController Tokens => FindLocationController(this.HeroCard.Tokens);
        public LocationController HeroicFeatStorage => FindLocationController(this.HeroCard.HeroicFeatStorage);
        public SkillController InnateSkillController { get; private set; }
        public IEnumerable<SkillController> TalentSkillControllers { get; private set; }
        public BasicSkillCardController? BasicSkillCardController { get; private set; }
        public SkillController? BasicSkillController => this.BasicSkillCardController?.SkillController;
        public HeroicFeatController HeroicFeatController { get; private set; }

        public bool IsDieOwner(Die die) => die.OwnerHeroCard == this.HeroCard;
        public int NumberOfItems => this.ItemLocation.NumberOfCards;
        public int NumberOfGainedSkills => this.SkillLocation.NumberOfCards;
        /// <summary>
        /// Order is innate skill, talents, the basic skill when present, then the skills of
        /// encounter cards in the skill location.
        /// </summary>
        public IEnumerable<SkillController> SkillControllers => this.InnateSkillController.ToEnumerable()
            .Concat(this.TalentSkillControllers)
            .Concat(this.BasicSkillController?.ToEnumerable() ?? Enumerable.Empty<SkillController>())
            .Concat(this.SkillLocation.EncounterCardControllers.Select(e => e.SkillController));

        /// <summary>
        /// The dice of the hero's side and items, and the level's heroic dice.
        /// </summary>
        public Dictionary<DieType, int> DiceToGather
        {
            get
            {
                // The side's dice are copied into a new dictionary, so the item counts added below
                // never change the side's own table.
                var dice = new Dictionary<DieType, int>(this.HeroCard.Side.Dice);
                foreach (Item item in this.ItemLocation.EncounterCardControllers.SelectMany(e => e.Items))
                {
                    // Each item is cast to a die type and adds one die of it; example: a side with
                    // two dice of a type plus one item of that type gives three.
                    dice[(DieType)item] = dice.GetValueOrDefault((DieType)item) + 1;
                }
                // Heroic dice are assigned, not added, so any heroic count from the side or items
                // is replaced by the level's bonus count.
                dice[DieType.Heroic] = this.CurrentLevelController.NumberOfBonusHeroicDice;
                return dice;
            }
        }
    }
}
