/*
 * Shows the heroic die converter for a ConvertDiceToHeroicDieActivation; the chosen dice are given
 * to the activation with GiveInfo and then it proceeds. The converter watches the active dice
 * boxes only while the activation is enabled, with SetEnabled starting and stopping that watch.
 */
using System.Collections.Generic;
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
    public class ConvertDiceToHeroicDieActivationView : ActivationView
    {
        public HeroicDieConverter HeroicDieConverter;

        public override void Activate(Activation activation)
        {
            ConvertDiceToHeroicDieActivation convert = activation as ConvertDiceToHeroicDieActivation;

            this.HeroicDieConverter.gameObject.SetActive(true);

            if (activation.IsEnabled)
            {
                this.HeroicDieConverter.ObserveDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
            }

            this.HeroicDieConverter.Configure(convert, (IEnumerable<Die> dice) => {
                convert.GiveInfo(dice);
                this.ProceedWithActivation(convert);
            });
        }

        public override bool Deactivate(Activation activation)
        {
            this.HeroicDieConverter.gameObject.SetActive(false);
            
            // Observation is stopped only if the activation is enabled now, matching the pairing
            // kept by Activate and SetEnabled.
            if (activation.IsEnabled)
            {
                this.HeroicDieConverter.StopObservingDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
            }

            // The converter is cancelled on every deactivation, whether or not dice were given.
            this.HeroicDieConverter.CancelActivation();

            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
		{
            if (enabled)
            {
                this.HeroicDieConverter.ObserveDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
            }
            else
            {
                this.HeroicDieConverter.StopObservingDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
            }
        }
    }
}
