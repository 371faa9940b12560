using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Runs one game: holds a controller for every model object, performs actions, keeps the
    /// activations the players must answer, and moves the game from state to state.
    /// </summary>
    public class GameController : BaseController
    {
        private Dictionary<BaseModel, BaseController> _controllers = new Dictionary<BaseModel, BaseController>();
        private List<Activation> _activations = new List<Activation>();

        public GameController(Game game) : base(null)
        {
            this.GameController = this;
            this.Game = game;
            this.Random = new Random(game.Seed);

            foreach (Location location in game.Locations)
            {
                Add(new LocationController(this, location));
            }
            foreach (HeroCard hero in game.HeroCards)
            {
                Add(new HeroCardController(this, hero));
            }
            foreach (EncounterCard encounter in game.EncounterCards)
            {
                Add(new EncounterCardController(this, encounter));
            }
            foreach (Level level in game.Levels)
            {
                Add(new LevelController(this, level));
            }
            Add(new DungeonCardController(this, game.DungeonCard));
            Add(new StairsCardController(this, game.StairsCard));

            Add(new ExploreStateController(this, GetState(StateType.Explore)));
            Add(new ResistPoisonStateController(this, GetState(StateType.ResistPoison)));
            Add(new EndOfTurnStateController(this, GetState(StateType.EndOfTurn)));
            Add(new BeforeEncounterStateController(this, GetState(StateType.BeforeEncounter)));
            Add(new StartOfEncounterStateController(this, GetState(StateType.StartOfEncounter)));
        }

        public event Action<Activation>? ActivationAdded;
        public event Action<Activation>? ActivationRemoved;
        public event Action<GameAction>? ActionPerforming;
        public event Action<GameAction>? ActionPerformed;

        public Game Game { get; private set; }
        public override BaseModel BaseModel => this.Game;
        public Random Random { get; private set; }
        public IEnumerable<Activation> Activations => this._activations;

        /// <summary>
        /// The state to go to instead of the current state's next one, set by SetNextState.
        /// </summary>
        public StateType? NextStateType { get; set; }

        public T Add<T>(T controller) where T : BaseController
        {
            this._controllers[controller.BaseModel] = controller;
            return controller;
        }

        public BaseController FindController(BaseModel model) => model != null && this._controllers.TryGetValue(model, out BaseController controller) ? controller : null;

        private State GetState(StateType stateType) => this.Game.States.First(s => s.StateType == stateType);

        public void DoAction(GameAction action)
        {
            this.ActionPerforming?.Invoke(action);
            action.Perform();
            this.ActionPerformed?.Invoke(action);
            action.RunResponses();
        }

        public void RollDice(FlowInfo flowInfo)
        {
            DoAction(new RollDiceAction(this, this.Game, this, flowInfo.Dice));
        }

        public void Activate(Activation activation)
        {
            this._activations.Add(activation);
            this.ActivationAdded?.Invoke(activation);
        }

        public void Deactivate(Activation activation)
        {
            if (this._activations.Remove(activation))
            {
                this.ActivationRemoved?.Invoke(activation);
            }
        }

        /// <summary>
        /// Runs the answer to an activation, then lets the game go on. A persistent activation
        /// stays to be used again.
        /// </summary>
        public void Proceed(Activation activation)
        {
            if (!activation.IsPersistent)
            {
                Deactivate(activation);
            }
            activation.Complete();
            Continue();
        }

        /// <summary>
        /// Moves from state to state until the players must decide something, there is no next
        /// state, or the game is over.
        /// </summary>
        public void Continue()
        {
            while (!this.IsGameOver && !this._activations.Any(a => !a.IsPersistent))
            {
                StateController? current = this.CurrentStateController;
                StateController? next = this.NextStateType.HasValue ? FindStateController(this.NextStateType.Value) : current?.GetNextStateController();
                this.NextStateType = null;
                if (next == null)
                {
                    return;
                }
                current?.LeaveState();
                DoAction(new ChangeStateAction(this, this.Game, this, current, next));
                next.RunState(false);
            }
        }
    }
}
