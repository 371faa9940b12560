/*
 * Plays the exploration panel's door-opening animation after an OpenDoorAction, with the potion
 * views disabled for its whole length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.OneDeckDungeon;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using DG.Tweening;

namespace Handelabra.OneDeckDungeon.View
{
    public class OpenDoorActionView : GameActionView
    {
        public ExplorationPanel ExplorationPanel;
        public EncounterPanel EncounterPanel;
        public PotionPanel PotionPanel;

        public override void DidPerformAction(GameAction action)
        {
            StartCoroutine(AnimateThenFinishProcessing(AnimateAction(action as OpenDoorAction), action));
        }

        private IEnumerator AnimateAction(OpenDoorAction action)
        {
            // The returned value is handed back to RestorePotionViewsEnabled once the exploration
            // animation has finished.
            var disabledPotionViews = PotionPanel.TemporarilyDisableAllPotionViews();

            yield return StartCoroutine(ExplorationPanel.AnimateOpenDoorAction(action));

            PotionPanel.RestorePotionViewsEnabled(disabledPotionViews);

        }
    }
}
