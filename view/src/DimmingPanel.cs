/*
 * Fades an overlay image between two colours with DOTween, activating the object before showing it
 * and deactivating it once hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class DimmingPanel : MonoBehaviour
	{
		public Image Image;

		public Color HiddenColor;
		public Color ShowingColor;

		private bool _shouldBeShown;

		public void Show(bool animated = true)
		{
			gameObject.SetActive(true);
			_shouldBeShown = true;

			if (animated)
			{
				Image.color = HiddenColor;
				Image.DOColor(ShowingColor, GameConstants.FadeDuration);
			}
			else
			{
				Image.color = ShowingColor;
			}
		}

		public void Hide(bool animated = true)
		{
			_shouldBeShown = false;

			if (animated)
			{
				Image.DOColor(HiddenColor, GameConstants.FadeDuration).OnComplete(() =>
				{
					// A Show called during the fade-out sets the flag again, so the finished fade
					// leaves the panel active.
					if (!_shouldBeShown)
					{
						gameObject.SetActive(false);
					}
				});
				
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
