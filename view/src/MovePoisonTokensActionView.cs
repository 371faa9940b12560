/*
 * Animates poison tokens moving onto or off a hero's card after a MovePoisonTokensAction. The
 * reason decides the direction: poisoning adds tokens to the target hero and flies copies from the
 * boss or encounter consequences panel, while the removal reasons only take tokens off the source
 * hero's card. The hero card is updated first; then, one frame later, a flying copy heads to each
 * newly added token.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.OneDeckDungeon;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using DG.Tweening;

namespace Handelabra.OneDeckDungeon.View
{
    public class MovePoisonTokensActionView : GameActionView
    {
        public HeroesPanel HeroesPanel;
        public ConsequencesPanel EncounterConsequencesPanel;
        public ConsequencesPanel BossConsequencesPanel;

        public override void DidPerformAction(GameAction action)
        {
            StartCoroutine(AnimateThenFinishProcessing(AnimateAction(action as MovePoisonTokensAction), action));
        }

        private IEnumerator AnimateAction(MovePoisonTokensAction move)
        {
            Transform sourceParent = null;

            bool addTokensToHero = false;
            bool removeTokensFromHero = false;

            switch (move.MovePoisonTokensReason)
            {
                case MovePoisonTokensReason.Poison:
                    // Only poisoning has a visible source. The boss consequences panel is used
                    // during a boss challenge, and the encounter panel otherwise.
                    sourceParent = move.GameController.IsCurrentChallengeBoss() ? BossConsequencesPanel.transform : EncounterConsequencesPanel.transform;
                    addTokensToHero = true;
                    break;
                case MovePoisonTokensReason.RemoveFromHero:
                    removeTokensFromHero = true;
                    break;
                case MovePoisonTokensReason.StartFresh:
                    removeTokensFromHero = true;
                    break;
                default:
                    Debug.LogWarning("Unhandled MovePoisonTokensReason: " + move.MovePoisonTokensReason);
                    Debug.Break();
                    break;
            }

            // For an unhandled reason, neither flag is set and both cardView and sourceParent stay
            // null, so the token loop below is skipped.
            HeroCardView cardView = null;
            if (addTokensToHero)
            {
                cardView = HeroesPanel.FindHeroPanel(move.ToLocationController.OwnerHeroCardController);
                cardView.AddPoisonTokens(move.PoisonTokensActuallyMoved, sourceParent == null);
            }
            else if (removeTokensFromHero)
            {
                cardView = HeroesPanel.FindHeroPanel(move.FromLocationController.OwnerHeroCardController);
                cardView.RemovePoisonTokens(move.PoisonTokensActuallyMoved);
            }

            // One frame passes after the card update before the token positions are read below.
            yield return null;

            if (sourceParent != null)
            {
                float duration = GameConstants.DamageIconMoveDuration;
                float delay = 0f;

                for (int i = 0; i < move.PoisonTokensActuallyMoved; i++)
                {
                    GameObject dummyToken = GameObject.Instantiate(cardView.PoisonTokenPrefab, sourceParent);
                    dummyToken.SetActive(true);

                    // A separate canvas with override sorting at order 50 draws the flying copy
                    // above canvases with a lower order while it crosses panels.
                    Canvas dummyTokenCanvas = dummyToken.AddComponent<Canvas>();
                    dummyTokenCanvas.overrideSorting = true;
                    dummyTokenCanvas.sortingOrder = 50;

                    // The moved tokens are the last children of the token parent. With 5 children
                    // and 2 moved, copies 0 and 1 go to children 3 and 4.
                    int tokenIndex = cardView.PoisonTokenParent.childCount - move.PoisonTokensActuallyMoved + i;
                    Transform destToken = cardView.PoisonTokenParent.GetChild(tokenIndex);

                    DG.Tweening.Tweener tw = dummyToken.transform.DOMove(destToken.transform.position, duration).SetDelay(delay);
                    tw.OnStart(() => {
                        EffectsHelper.PlayEffect("MovePiece");
                    });
                    // On arrival, the destination token's Image is switched on and the copy is
                    // destroyed.
                    tw.OnComplete(() => {
                        destToken.GetComponent<Image>().enabled = true;
                        GameObject.Destroy(dummyToken.gameObject);
                    });
                    
                    // Each copy starts DamageIconMoveInterval after the previous one. With 3
                    // tokens, the last starts after 2 intervals and the wait below lasts 3
                    // intervals.
                    delay += GameConstants.DamageIconMoveInterval;
                }

                yield return new WaitForSeconds(delay);
            }

            yield return null;
        }

    }
}
