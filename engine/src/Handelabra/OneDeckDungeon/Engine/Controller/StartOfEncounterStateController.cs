/*
 * On entering the start of an encounter, offers the options of a peril and records the chosen one
 * on the peril; any other challenge passes through without a choice. The next state is always dice
 * gathering.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A peril's option is chosen here, and its time paid.
    /// </summary>
    public class StartOfEncounterStateController : StateController
    {
        public StartOfEncounterStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            if (IsCurrentChallengePeril())
            {
                var peril = (PerilController)this.CurrentChallengeController;
                this.GameController.Activate(new PerilOptionsActivation(this.GameController, this, peril, a =>
                {
                    peril.CurrentPerilOptionController = a.SelectedPerilOption;
                    // CostTime is nullable, and a null cost compares false against 0, so an option
                    // without a time cost spends nothing.
                    if (a.SelectedPerilOption.CostTime > 0)
                    {
                        SpendTime(a.SelectedPerilOption.CostTime.Value, SpendTimeReason.PerilPayment);
                    }
                }));
            }
        }

        public override StateController GetNextStateController()
        {
            return FindStateController(StateType.GatherDice);
        }
    }
}
