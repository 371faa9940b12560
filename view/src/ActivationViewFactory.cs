using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
	/// <summary>
	/// Maps each activation to its view component and decides which activations may be shown at the
	/// same time.
	/// </summary>
	public class ActivationViewFactory : MonoBehaviour
    {
        public GameActionViewFactory GameActionViewFactory;

		public ActivationView GetViewForActivation(Activation activation, GameViewController viewController)
        {
            ActivationView activationView = null;

            // Exact-type checks run in order, so a subclass of one listed activation gets the
            // first matching view; place more specific types earlier if any are added.
            if (activation is ChallengeBoxActivation)
            {
                activationView = this.GetComponent<ChallengeBoxActivationView>();
            }
            else if (activation is ClaimLootActivation)
            {
                activationView = this.GetComponent<ClaimLootActivationView>();
            }
            else if (activation is ContinueActivation)
            {
                activationView = this.GetComponent<ContinueActivationView>();
            }
            else if (activation is ConvertDiceToHeroicDieActivation)
            {
                activationView = this.GetComponent<ConvertDiceToHeroicDieActivationView>();
            }
            else if (activation is ConvertExperienceToPotionActivation)
            {
                activationView = this.GetComponent<ConvertExperienceToPotionActivationView>();
            }
            else if (activation is DescendActivation)
            {
                activationView = this.GetComponent<DescendActivationView>();
            }
            else if (activation is EnterRoomOrFleeActivation)
            {
                activationView = this.GetComponent<EnterRoomOrFleeActivationView>();
            }
            else if (activation is ExploreActivation)
            {
                activationView = this.GetComponent<ExploreActivationView>();
            }
            else if (activation is HeroicFeatActivation)
            {
                activationView = this.GetComponent<HeroicFeatActivationView>();
            }
            else if (activation is PerilOptionsActivation)
            {
                activationView = this.GetComponent<PerilOptionsActivationView>();
            }
            else if (activation is PotionActivation)
            {
                activationView = this.GetComponent<PotionActivationView>();
            }
            else if (activation is RollDiceActivation)
            {
                activationView = this.GetComponent<RollDiceActivationView>();
            }
            else if (activation is SelectCardActivation)
            {
                activationView = this.GetComponent<SelectCardActivationView>();
            }
            else if (activation is SelectChallengeBoxActivation)
            {
                activationView = this.GetComponent<SelectChallengeBoxActivationView>();
            }
            else if (activation is SelectDiceActivation)
            {
                activationView = this.GetComponent<SelectDiceActivationView>();
            }
            else if (activation is SelectDieTypeActivation)
            {
                activationView = this.GetComponent<SelectDieTypeActivationView>();
            }
            else if (activation is SelectEffectActivation)
            {
                activationView = this.GetComponent<SelectEffectActivationView>();
            }
            else if (activation is SelectNumberActivation)
            {
                activationView = this.GetComponent<SelectNumberActivationView>();
            }
            else if (activation is SkillActivation)
            {
                activationView = this.GetComponent<SkillActivationView>();
            }
            else if (activation is TakeNewLootActivation)
            {
                activationView = this.GetComponent<TakeNewLootActivationView>();
            }

            if (activationView != null)
            {
                activationView.GameViewController = viewController;
            }
            else
            {
                // A missing view pauses the editor and returns null, so callers must handle null.
                Debug.LogErrorFormat("No ActivationView found for {0}", activation);
                Debug.Break();
            }

            return activationView;
        }

        /// <summary>
        /// The order of the checks matters: the ChangeStateAction block beats every rule below it,
        /// and the persistent check runs before the hero-card rule, so a persistent hero selection
        /// is never blocked.
        /// </summary>
        public bool CanActivateSimultaneously(Activation nextActivation, IEnumerable<Activation> processingActivations, IEnumerable<GameAction> processingGameActions)
		{
            // while a game action for changing states is being processed, don't allow more activations to occur simultaneously
            // this helps us avoid crashes between changing state while selecting something like a die or card
            // may have side effects of preventing fun things...
            if (processingGameActions.Any(a => a is Engine.Controller.ChangeStateAction))
            {
                return false;
            }

            // make sure we can always activate continue activations in case the game gets stuck without one in the
            // processing activations list
            if (nextActivation is ContinueActivation)
            {
                // Continue is allowed even when other activations are showing, so the game cannot
                // stall without a way forward.
                return true;
            }

            // allow challenge box activations to occur at the same time as everything
            if (nextActivation is ChallengeBoxActivation)
            {
                return true;
            }

            // allow converting dice to heroic dice at the same time as everything
            if (nextActivation is ConvertDiceToHeroicDieActivation)
            {
                return true;
            }

            // allow skill activations to occur at the same time as everything for now
            if (nextActivation is SkillActivation)
            {
                return true;
            }

            // allow potion activations to occur at the same time as everything for now
            if (nextActivation is PotionActivation)
            {
                return true;
            }

            //If a megadie is in the process of transitioning, don't allow this new activation
            if (nextActivation is SelectDiceActivation || nextActivation is RollDiceActivation)
            {
                // Dice selection or rolling waits while a die move is queued or still animating,
                // so it cannot pick up a die that is mid-flight.
                if (processingGameActions.Any(a => a is MoveDieAction) || this.GameActionViewFactory.GetComponent<MoveDieActionView>().IsAnimatingDie)
                {
                    return false;
                }

                return true;
            }

            // allow all activations to occur when the next activation is persistent or all processing activations are persistent
            if (nextActivation.IsPersistent || processingActivations.All(a => a.IsPersistent))
			{
				return true;
			}

			// allow simultaneous select card activations if next one is enabled but ALL of the previous one's choices are heroes
			if (nextActivation is SelectCardActivation)
			{
				if (processingActivations.Any(a => a is SelectCardActivation))
				{
					// Two enabled selections where every choice is a hero would both be shown at
					// once; only the first is let through.
					SelectCardActivation nextSelectCardActivation = nextActivation as SelectCardActivation;

					if (nextSelectCardActivation.IsEnabled)
					{
						if (nextSelectCardActivation.CardChoices.All(c => c.IsHero))
						{
							var processingSelectCardActivations = processingActivations.Where(a => a is SelectCardActivation).Cast<SelectCardActivation>();
							if (processingSelectCardActivations.Any(a => a.IsEnabled && a.CardChoices.All(c => c.IsHero)))
							{
								return false;
							}
						}
					}
				}
			}

			// allow select card activation to occur at the same time as explore or select card
			if (nextActivation is ExploreActivation || nextActivation is SelectCardActivation)
			{
				return true;
			}

			// allow select effect activations to occur at the same time as everything
			if (nextActivation is SelectEffectActivation)
			{
				return true;
			}

			// allow descend activations to occur at the same time as everything
			if (nextActivation is DescendActivation)
			{
				return true;
			}

			// if all of the processing activations are disabled, go ahead and show this one
			if (processingActivations.All(a => !a.IsEnabled))
			{
				return true;
			}

			// allow heroic feat activations to occur at the same time as everything
			if (nextActivation is HeroicFeatActivation)
			{
				return true;
			}

			// allow convert XP to potion activations to occur at the same time as everything
			if (nextActivation is ConvertExperienceToPotionActivation)
			{
				return true;
			}

			// allow loot activations to occur at the same time as everything
			if (nextActivation is TakeNewLootActivation)
			{
				return true;
			}

			// if there are no other displayed activations, show the new one
			return processingActivations.Count() == 0;
		}
    }
}
