using System;
using System.Collections;
using DG.Tweening;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Shows a performed action, then tells the game screen it is done. An action without an
    /// animation of its own is done at once.
    /// </summary>
    public class GameActionView : MonoBehaviour
    {
        [NonSerialized]
        public GameViewController GameViewController;

        public virtual void WillPerformAction(GameAction action)
        {
        }

        public virtual void DidPerformAction(GameAction action)
        {
            GameViewController.FinishedProcessingAction(action);
        }

        protected IEnumerator AnimateThenFinishProcessing(IEnumerator animation, GameAction action)
        {
            yield return StartCoroutine(animation);
            GameViewController.FinishedProcessingAction(action);
        }

        protected void BounceView(GameObject target)
        {
            target.transform.DOScale(1.1f, GameConstants.ControlBounceDuration).SetLoops(2, LoopType.Yoyo);
        }
    }
}
