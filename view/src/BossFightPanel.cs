/*
 * Sets up the boss-fight screen from one dungeon card controller. It shows the side panel and
 * fills the dungeon card view and the consequences panel from the same game controller. It passes
 * the hero count to the base panel and picks the background sprite from an atlas by the dungeon's
 * identifier.
 */
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class BossFightPanel : FightPanel
	{
		public GameObject SidePanel;
		public Image SidePanelBGImage;
		public DungeonCardView DungeonCardView;
		public ConsequencesPanel ConsequencesPanel;
		public Image BackgroundImage;
		public UnityEngine.U2D.SpriteAtlas BackgroundSpriteAtlas;

		public RectTransform EffectPanel;

		public void Configure(DungeonCardController dungeon)
		{
			SidePanel.SetActive(true);

			DungeonCardView.Configure(dungeon, false);

			ConsequencesPanel.Configure(dungeon.GameController);

			ConfigureForHeroes(dungeon.GameController.NumberOfHeroes, false);

			BackgroundImage.sprite = BackgroundSpriteAtlas.GetSprite(dungeon.Identifier);
		}

		public ChallengeBoxView FindChallengeBoxView(ChallengeBoxController box)
		{
			return DungeonCardView.ChallengeView.FindChallengeBoxView(box);
		}
	}
}
