using System;
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
	/// <summary>
	/// Base view for one pending game step; the factory looks subclasses up on its own game object
	/// by type, so each activation type needs exactly one matching component there.
	/// </summary>
	public class ActivationView : MonoBehaviour
	{
		/// <summary>
		/// Set by the factory each time the view is handed out, not serialized, so it is null until
		/// GetViewForActivation has run.
		/// </summary>
		[NonSerialized]
		public GameViewController GameViewController;

        /// <summary>
        /// Called when the activation begins. The implementation of this must activate the view.
        /// </summary>
        public virtual void Activate(Activation activation)
        {
        }

        /// <summary>
        /// Called when the activation is completed.
        /// </summary>
        /// <returns>False if the view is not ready to deactivate, e.g. a popover that must be acknowledged by the player.</returns>
        public virtual bool Deactivate(Activation activation)
        {
            return true;
        }

        /// <summary>
        /// Called if the activation's IsEnabled, IsPersistent, or ActiveMessage properties change while the activation is near the top of the activation stack.
        /// </summary>
        public virtual void UpdateDisplay(Activation activation)
        {
        }

		/// <summary>
        /// Called when an activation's enabled state is changed.
        /// </summary>
        public virtual void SetEnabled(Activation activation, bool enabled)
		{
			// Subclasses that can be enabled or disabled must override this; the base only logs.
			Debug.LogWarning("Unhandled SetEnabled: " + activation);
		}

        /// <summary>
        /// The controller is told before and after Proceed so it can react to the state change
        /// around it; keep the three calls in this order.
        /// </summary>
        public void ProceedWithActivation(Activation activation)
        {
            this.GameViewController.WillProceedWithActivation(activation);
            activation.Proceed();
            this.GameViewController.ProceededWithActivation(activation);
        }
    }
}
