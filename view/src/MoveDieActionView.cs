/*
 * Animates a die moving between game locations after the engine performs a MoveDieAction.
 * DidPerformAction passes the AnimateMoveDie coroutine to the base class's
 * AnimateThenFinishProcessing. That coroutine waits until no earlier move of the same die is still
 * animating, and gives the die a view if it has none and is not headed for the general supply. It
 * then picks a destination position and scale from the target location, and either tweens the die
 * there or shrinks it away. The _movingDice set and _moveTargets map are shared by every running
 * coroutine, and FinishedMovingDie clears a die from both when its animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.OneDeckDungeon;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;
using DiceMaster;
using DG.Tweening;

namespace Handelabra.OneDeckDungeon.View
{
    public class MoveDieActionView : GameActionView
    {
        public HeroesPanel HeroesPanel;
        public DiceSupplyPanel DiceSupplyPanel;
        public HeroicDieConverter HeroicDieConverter;
        public LevelPanel LevelPanel;
        public EncounterPanel EncounterPanel;
        public BossFightPanel BossFightPanel;
        public GameObject ExileFireParticlePrefab;
        public float ExileFireParticleHideDelay;
        public float ExileFireParticleDuration;
        /// <summary>
        /// Scale a newly spawned die starts at, and the scale a die shrinks to before its view is
        /// removed from the dice box.
        /// </summary>
        public float InitialDieScale = 0.01f;

        /// <summary>
        /// Dice with an animation under way. A later move of the same die waits on this set, and
        /// IsAnimatingDie reports whether it is non-empty.
        /// </summary>
        private HashSet<Die> _movingDice = new HashSet<Die>();
        /// <summary>
        /// Destination of each die whose move tween is still running. It is handed to
        /// GetNextPoolPosition so a new pool position is chosen with in-flight destinations in
        /// view, and FinishedMovingDie drops the entry.
        /// </summary>
        private Dictionary<Die, Vector3> _moveTargets = new Dictionary<Die, Vector3>();

        public bool IsAnimatingDie
        {
            get
            {
                return _movingDice.Count > 0;
            }
        }

        public override void DidPerformAction(GameAction action)
        {
            // Calling AnimateMoveDie only creates the iterator; none of its body runs until
            // AnimateThenFinishProcessing iterates it.
            StartCoroutine(AnimateThenFinishProcessing(AnimateMoveDie(action as MoveDieAction), action));
        }

        private IEnumerator AnimateMoveDie(MoveDieAction move)
        {
            Die die = move.DieBeingMoved;
            Debug.LogFormat("MoveDieActionView: {0}", die);

            // Moves of one die are serialized. If an earlier coroutine still has this die in
            // _movingDice, this one polls once per frame until FinishedMovingDie clears it, so a
            // second move does not start while the first is in flight.
            while (_movingDice.Contains(die))
            {
                yield return null;
            }

            Debug.LogFormat("MoveDieActionView: Moving {0} from {1} to {2} for {3}", die, move.FromLocationController.LocationType, move.ToLocationController.LocationType, move.MoveDieReason);

            DiceBox diceBox = GameViewController.FindDiceBox(die);
            // Without a dice box there is no view to move, so the die is cleared from the tracking
            // collections and the coroutine ends.
            if (diceBox == null)
            {
                Debug.LogWarning("AnimateMoveDie cannot find a dice box so cannot do anything!");
                FinishedMovingDie(die);
                yield break;
            }

            Vector3 dest = Vector3.zero;

            // The die is registered only after the dice box check, so the early exit above leaves
            // nothing registered.
            _movingDice.Add(die);

            Dice dieView = diceBox.FindDie(die);
            // Target scale for the spawn grow. Some reasons below override it, but only for that
            // grow tween.
            float dieScale = diceBox.DieScale;

            // spawn our die in if needed
            if (dieView == null && move.ToLocationController.LocationType != LocationType.GeneralSupply)
            {
                // origin is the UI element the new die appears over. listToFill, when set, is the
                // dice box list the new view is registered in.
                RectTransform origin = null;
                List<Dice> listToFill = null;

                switch (move.MoveDieReason)
                {
                    case MoveDieReason.AddToCurrentSupply:
                        origin = DiceSupplyPanel.GetComponent<RectTransform>();
                        break;
                    case MoveDieReason.HeroicFeatStorage:
                        origin = HeroicDieConverter.GetComponent<RectTransform>();
                        listToFill = diceBox.ReadyToRollDice;
                        break;
                    case MoveDieReason.HeroInventoryEquipItem:
                        if (move.Source != null)
                        {
                            if (move.Source is HeroicFeatController)
                            {
                                HeroicFeatController heroicFeat = move.Source as HeroicFeatController;
                                SkillView skillView = HeroesPanel.FindHeroicFeatView(heroicFeat);
                                if (skillView != null)
                                {
                                    origin = skillView.GetComponent<RectTransform>();
                                }
                            }
                            else if (move.Source is EffectController)
                            {
                                EffectController effect = move.Source as EffectController;
                                if (effect.OwnerSkillController != null)
                                {
                                    SkillView skillView = HeroesPanel.FindSkillView(effect.OwnerSkillController);
                                    if (skillView != null)
                                    {
                                        origin = skillView.GetComponent<RectTransform>();
                                    }
                                }
                            }
                        }
                        // A die that already has a rolled value goes into the pool list, otherwise
                        // into the ready-to-roll list; the DicePool destination below uses the
                        // same rule.
                        listToFill = die.HasCurrentValue ? diceBox.PoolDice : diceBox.ReadyToRollDice;
                        break;
                    case MoveDieReason.HeroInventory:
                    case MoveDieReason.EquipItemDieToHero:
                        if (die.DieType == DieType.Level)
                        {
                            origin = LevelPanel.GetComponent<RectTransform>();
                        }
                        else
                        {
                            // Non-level die types are cast to Item to find the item view on the
                            // owning hero that the die comes from; origin stays null if no view is
                            // found.
                            Item item = (Item)die.DieType;
                            ItemView itemView = HeroesPanel.FindItemView(move.DieOwnerHeroCardController, item);
                            if (itemView != null)
                            {
                                origin = itemView.GetComponent<RectTransform>();
                            }
                        }
                        listToFill = diceBox.ReadyToRollDice;
                        break;
                    case MoveDieReason.EquipSidekickDie:
                        origin = DiceSupplyPanel.GetComponent<RectTransform>();
                        HeroCardController hero = move.ToLocationController.OwnerHeroCardController;
                        HeroicFeatController hfController = hero.HeroicFeatController;
                        SkillView heroicFeatView = HeroesPanel.FindHeroicFeatView(hfController);
                        // Uses the heroic feat view's stored-die scale for the spawn grow.
                        dieScale = heroicFeatView.StoredDieScale;
                        break;
                    case MoveDieReason.ReturnBossDieFromChallengeBox:
                        origin = DiceSupplyPanel.GetComponent<RectTransform>();
                        break;
                    case MoveDieReason.ShowFateDie:
                        if (move.Source is HeroicFeatController)
                        {
                            HeroicFeatController heroicFeat = move.Source as HeroicFeatController;
                            SkillView skillView = HeroesPanel.FindHeroicFeatView(heroicFeat);
                            if (skillView != null)
                            {
                                origin = skillView.GetComponent<RectTransform>();
                            }
                        }
                        break;
                    case MoveDieReason.Generate:
                        origin = DiceSupplyPanel.GetComponent<RectTransform>();
                        // Generated dice use twice the box scale for the spawn grow, for example
                        // 2.0 when DieScale is 1.0.
                        dieScale = diceBox.DieScale * 2;
                        break;
                    case MoveDieReason.PlaceOnChallenge:
                        origin = DiceSupplyPanel.GetComponent<RectTransform>();
                        break;
                    default:
                        Debug.LogWarning("Unhandled MoveDieReason: " + move.MoveDieReason);
                        // Pauses the editor so an unhandled reason is noticed; origin stays null and
                        // the die spawns at whatever SpawnDieAt does with null.
                        Debug.Break();
                        break;
                }
                dieView = diceBox.SpawnDieAt(die, origin);
                // The die starts at InitialDieScale and grows to dieScale over AddDieDuration, so
                // it appears to pop out of origin.
                dieView.transform.localScale = Vector3.one * InitialDieScale;
                dieView.transform.DOScale(dieScale, GameConstants.AddDieDuration);
                if (listToFill != null)
                {
                    listToFill.Add(dieView);
                }
            }

            if (dieView != null)
            {
                // With play set, the die tweens to dest and is finished when that tween completes.
                // With shrink set, it scales down to InitialDieScale and its view is removed. With
                // neither set, the move is finished at the very end with no tween.
                bool play = true;
                bool shrink = false;
                // Reset so each destination starts from the box scale; the spawn-phase overrides
                // no longer apply.
                dieScale = diceBox.DieScale;
                
                switch (move.ToLocationController.LocationType)
                {
                    case LocationType.ChallengeBox:
                        ChallengeBoxController challengeBox = move.ToLocationController as ChallengeBoxController;
                        ChallengeBoxView challengeBoxView = GameViewController.FindChallengeBoxView(challengeBox);
                        // Only a placement gets a tween to its slot. Any other move into a
                        // challenge box leaves the die where it is, because play is false.
                        if (move.MoveDieReason == MoveDieReason.PlaceOnChallenge)
                        {
                            dest = challengeBoxView.GetPlacedDieLocation(die, diceBox);
                            dieScale = challengeBoxView.PlacedDieScale;
                        }
                        else
                        {
                            play = false;
                        }
                        // Once the box is covered, the adversary shows damage. The box's own die
                        // type is used, or the die's type when the box has none, and a Level type
                        // is replaced by the current peril option's box type when that is set. For
                        // example, a box with no type covered by a Level die, with a peril box of
                        // type T, animates damage of type T.
                        if (challengeBox.IsFullyCovered)
                        {
                            DieType damageDieType = challengeBox.DieType ?? die.DieType;
                            if (damageDieType == DieType.Level)
                            {
                                PerilOptionController perilOption = move.GameController.CurrentPerilOptionController;
                                if (perilOption != null && perilOption.ChallengeBoxController != null)
                                {
                                    if (perilOption.ChallengeBoxController.DieType != null)
                                    {
                                        damageDieType = perilOption.ChallengeBoxController.DieType.Value;
                                    }
                                }
                            }

                            // play low health/evil rally
                            CardView currentAdversaryCardView;
                            // In a boss challenge the damage shows on the boss panel's dungeon
                            // card; otherwise it shows on the encounter card.
                            if (move.GameController.IsCurrentChallengeBoss())
                            {
                                currentAdversaryCardView = BossFightPanel.DungeonCardView;
                            }
                            else
                            {
                                currentAdversaryCardView = EncounterPanel.CardView;
                            }

                            // Started as a separate coroutine, so the move does not wait for the
                            // damage animation.
                            StartCoroutine(currentAdversaryCardView.ShowDamageAnimation(damageDieType));
                        }
                        // Multi-die boxes show a count, which is refreshed after each move into
                        // them.
                        if (challengeBox.IsMultiBox)
                        {
                            challengeBoxView.UpdateNumberLabel();
                        }
                        break;
                    case LocationType.DicePool:
                        List<Dice> listToAdd = die.HasCurrentValue ? diceBox.PoolDice : diceBox.ReadyToRollDice;
                        // The Contains check prevents a second entry when the spawn step already
                        // added this view to the same list.
                        if (!listToAdd.Contains(dieView))
                        {
                            listToAdd.Add(dieView);
                        }

                        // we could be generating this 
                        if (move.MoveDieReason != MoveDieReason.Generate)
                        {
                            dest = diceBox.GetNextPoolPosition(die.DieType, _moveTargets.Values);
                        }

                        // A die the player is dragging gets no tween, so the drag keeps control of
                        // its position; the move is still finished at the end.
                        if (dieView.GetComponent<GameDie>() == GameDie.DieBeingDragged)
                        {
                            play = false;
                        }

                        break;
                    case LocationType.GeneralSupply:
                    case LocationType.OutOfGame:
                        // A die leaving play flies toward the supply panel and shrinks, and its
                        // view is removed from the dice box once the shrink completes.
                        dest = diceBox.GetDieLocalPosition(DiceSupplyPanel.GetComponent<RectTransform>());
                        shrink = true;
                        // When the removal comes from a dungeon floor, that floor's title heading
                        // bounces. When it comes from an effect owned by an encounter card, the
                        // foe effect view bounces.
                        if (move.MoveDieReason == MoveDieReason.RemoveFromAllPoolsAndSupply)
                        {
                            if (move.SourceDungeonFloorController != null)
                            {
                                BounceView(EncounterPanel.DungeonCardView.TitleHeading.gameObject);
                            }
                            else if (move.Source is EffectController)
                            {
                                EffectController effect = move.Source as EffectController;
                                if (effect.OwnerController is EncounterCardController)
                                {
                                    FoeEffectView feView = EncounterPanel.CardView.ChallengeView.FoeEffectView;
                                    if (feView != null)
                                    {
                                        BounceView(feView.gameObject);
                                    }
                                }
                            }
                        }
                        break;
                    case LocationType.HeroicFeatStorage:
                        // Dice moved into heroic feat storage get no tween here.
                        play = false;
                        break;
                    case LocationType.HeroInventory:
                        HeroCardController hero = move.ToLocationController.OwnerHeroCardController;
                        HeroicFeatController hfController = hero.HeroicFeatController;
                        SkillView heroicFeatView = HeroesPanel.FindHeroicFeatView(hfController);
                        // The die goes to the stored-die slot on the owning hero's heroic feat
                        // view, at that view's stored-die scale.
                        dest = heroicFeatView.GetStoredDieLocation(die, diceBox);
                        dieScale = heroicFeatView.StoredDieScale;
                        break;
                    case LocationType.BossDie:
                        // A boss die returned from a challenge box moves to local (0, 3, 0) at
                        // twice the box scale for the exile sequence below. Any other move to the
                        // boss die location flies to the supply panel and shrinks.
                        if (move.MoveDieReason == MoveDieReason.ReturnBossDieFromChallengeBox)
                        {
                            dieScale = diceBox.DieScale * 2;
                            dest = new Vector3(0, 3, 0);
                        }
                        else
                        {
                            dest = diceBox.GetDieLocalPosition(DiceSupplyPanel.GetComponent<RectTransform>());
                            shrink = true;
                        }
                        break;
                    default:
                        Debug.LogWarning("Unhandled MoveDieAction destination: " + move.ToLocationController.LocationType);
                        Debug.Break();
                        break;
                }

                // update the appropriate panel to reflect the new die counts
                if (move.FromLocationController.IsGeneralSupply)
                {
                    DiceSupplyPanel.Configure(move.FromLocationController);
                }
                else if (move.ToLocationController.IsGeneralSupply)
                {
                    DiceSupplyPanel.Configure(move.ToLocationController);
                }

                if (play)
                {
                    // Sound choice: gathering when the die is taken from the general supply,
                    // discarding when it is removed from all pools or returned from the pool to a
                    // hero, and silence for other moves.
                    if (move.FromLocationController.IsGeneralSupply)
                    {
                        EffectsHelper.PlayEffect("GatherDice", true, 1.0f);
                    }
                    else if (move.MoveDieReason == MoveDieReason.RemoveFromAllPoolsAndSupply || (move.FromLocationController.IsDicePool && move.MoveDieReason == MoveDieReason.ReturnDieToHero))
                    {
                        EffectsHelper.PlayEffect("DiscardDice", true, 1.0f);
                    }
                    // Completion of the move tween is what clears this die from the tracking
                    // collections.
                    dieView.transform.DOLocalMove(dest, GameConstants.AddDieDuration).OnComplete(() => {
                        FinishedMovingDie(die);
                    });
                    // A shrinking die skips this scale tween, because the shrink tween below sets
                    // its scale.
                    if (!shrink)
                    {
                        dieView.transform.DOScale(dieScale, GameConstants.AddDieDuration);
                    }
                    // Recorded so later GetNextPoolPosition calls see where this die is heading;
                    // FinishedMovingDie removes the entry.
                    _moveTargets[die] = dest;
                }

                if (shrink)
                {
                    // With both play and shrink set, FinishedMovingDie runs from both tweens. The
                    // second call finds nothing to remove and does nothing.
                    dieView.transform.DOScale(InitialDieScale, GameConstants.AddDieDuration).OnComplete(() => {
                        diceBox.RemoveDie(dieView);
                        FinishedMovingDie(die);
                    });
                }

                // if this is a multidie challenge box, need to update the number counter
                if (move.FromLocationController is ChallengeBoxController)
                {
                    ChallengeBoxController fromChallenge = move.FromLocationController as ChallengeBoxController;
                    if (fromChallenge.IsMultiBox)
                    {
                        ChallengeBoxView fcView = GameViewController.FindChallengeBoxView(fromChallenge);
                        if (fcView != null)
                        {
                            // Only a removal lays out the remaining placed dice again; the count
                            // label is refreshed either way.
                            if (move.IsRemovingDieFromChallengeBox)
                            {
                                fcView.UpdatePlacedDiceLocations(GameViewController.ActiveDiceBoxes);
                            }
                            fcView.UpdateNumberLabel();
                        }
                    }
                }

                // Taking a die out of feat storage lays out the stored dice again on every active
                // hero's feat view.
                if (move.FromLocationController.IsHeroicFeatStorage)
                {
                    foreach (HeroPanel panel in HeroesPanel.ActiveHeroPanels)
                    {
                        panel.HeroicFeatView.RepositionStoredDice(diceBox);
                    }
                }

                // The coroutine waits only AddDieDelay here while the tweens run for
                // AddDieDuration, so it can end before the die arrives when the delay is shorter.
                if (play)
                {
                    yield return new WaitForSeconds(GameConstants.AddDieDelay);
                }

                // Exile sequence for a boss die: an optional bounce of the boss effect panel, a
                // wait for the move to finish, fire particles and a sound, the die's mesh hidden
                // after ExileFireParticleHideDelay, and the view removed after
                // ExileFireParticleDuration more.
                if (move.MoveDieReason == MoveDieReason.ReturnBossDieFromChallengeBox)
                {
                    // just in case dotween decides to fuck up
                    dieView.transform.rotation = Quaternion.identity;

                    // play a visible effect
                    if (move.Source is ExileDiceEffectController)
                    {
                        ExileDiceEffectController exileDiceEffect = move.Source as ExileDiceEffectController;
                        if (exileDiceEffect.OwnerBossController != null)
                        {
                            BounceView(BossFightPanel.EffectPanel.gameObject);
                        }
                    }

                    yield return new WaitForSeconds(GameConstants.AddDieDuration);

                    // The particle instance is parented to the die view, so it appears at the
                    // die's position.
                    Instantiate(ExileFireParticlePrefab, dieView.transform);
                    EffectsHelper.PlayEffect("ExileDie", true, 1.0f);
                    yield return new WaitForSeconds(ExileFireParticleHideDelay);

                    dieView.GetComponent<GameDie>().MeshRenderer.enabled = false;
                    yield return new WaitForSeconds(ExileFireParticleDuration);

                    diceBox.RemoveDie(dieView);
                }

                // No tween was started, so the move is ended here directly.
                if (!play && !shrink)
                {
                    FinishedMovingDie(die);
                }
            }
            else
            {
                // No view exists, for example for a move into the general supply, so only the
                // tracking entries are cleared.
                FinishedMovingDie(die);
            }
        }

        /// <summary>
        /// Drops the die from both collections, which releases any coroutine waiting for it at the
        /// top of AnimateMoveDie. Calling it for a die that is not tracked does nothing.
        /// </summary>
        private void FinishedMovingDie(Die die)
        {
            if (_movingDice.Contains(die))
            {
                _movingDice.Remove(die);
            }
            if (_moveTargets.ContainsKey(die))
            {
                _moveTargets.Remove(die);
            }
        }

    }
}
