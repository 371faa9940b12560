/*
 * Offers the choices at the start of a turn and sends the game to the state the chosen one leads
 * to. If the stairs are visible it offers descending, and if there are fewer doors than the
 * maximum it offers exploring. In both cases it also offers going on to a door when one is
 * showing. Otherwise it asks for a door at once. Skills are offered alongside these choices, and
 * answering any choice withdraws the others.
 */
using System;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The start of a turn: descend once the stairs show, else explore while there is room for
    /// doors, or open a door and enter or flee.
    /// </summary>
    public class ChooseDungeonOptionStateController : StateController
    {
        public ChooseDungeonOptionStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            if (this.IsStairsCardVisible)
            {
                this.GameController.Activate(new DescendActivation(
                    this.GameController,
                    this,
                    Then(() => this.GameController.DoAction(new DescendAction(this.GameController, this.GameController.Game, this)))));
                // Going on here means staying on this floor and choosing one of the doors already
                // showing.
                OfferToGoOn(ContinueReason.StayOnFloor);
            }
            else if (this.DoorArea.NumberOfCards < GetMaximumNumberOfDoors())
            {
                this.GameController.Activate(new ExploreActivation(this.GameController, this, Then(() => SetNextState(StateType.Explore))));
                // Going on here means adding no door and choosing one of those already showing.
                OfferToGoOn(ContinueReason.DontAddDoor);
            }
            else
            {
                ActivateOpenDoor();
            }
            ActivateSkills(true);
        }

        /// <summary>
        /// Answering one choice withdraws the others.
        /// </summary>
        private Action<Activation> Then(Action action) => a =>
        {
            DeactivateAll(false);
            action();
        };

        private void OfferToGoOn(ContinueReason reason)
        {
            // With no door showing there is nothing to go on to, so the choice is not offered.
            if (this.DoorArea.NumberOfCards > 0)
            {
                this.GameController.Activate(new ContinueActivation(this.GameController, this, reason, Then(ActivateOpenDoor)));
            }
        }

        private void ActivateOpenDoor()
        {
            ActivateSelectCard(this.DoorArea.CardControllers, SelectCardsReason.DoorToOpen, a => OpenDoor(a.SelectedCard.ToEncounter()));
        }

        private void OpenDoor(EncounterCardController door)
        {
            // The chosen card becomes the current encounter before the door is opened or the room
            // is entered.
            this.GameController.Game.CurrentEncounterCard = (EncounterCard)door.Card;
            // A door that is already open is not opened again.
            if (!door.IsDoorOpen)
            {
                this.GameController.DoAction(new OpenDoorAction(this.GameController, this.GameController.Game, this, door));
            }
            this.GameController.Activate(new EnterRoomOrFleeActivation(this.GameController, this, door, a =>
            {
                if (a.Enter)
                {
                    this.GameController.DoAction(new EnterRoomAction(this.GameController, this.GameController.Game, this, door));
                    SetNextState(StateType.BeforeEncounter);
                }
                else
                {
                    this.GameController.DoAction(new FleeAction(this.GameController, this.GameController.Game, this, door));
                    // In Forest of Shadows mode fleeing leads to resisting poison; otherwise the
                    // turn ends.
                    SetNextState(this.IsForestOfShadowsMode ? StateType.ResistPoison : StateType.EndOfTurn);
                }
            }));
        }

        public override StateController GetNextStateController() => FindStateController(StateType.EndOfTurn);

        public override void LeaveState()
        {
            // Withdraws any choice still on offer when the state is left.
            DeactivateAll(true);
        }
    }
}
