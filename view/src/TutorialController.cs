/*
 * Connects the tutorial data to a running game. Configure loads the data and the saved progress,
 * then subscribes to the game's action and activation events, so it must run before those events
 * fire. Each performed action may bring up a popup and is tested against every active goal. A met
 * goal is marked, then swapped for the next goal or dropped, saved, and the boxes are redrawn.
 * Popups and goal descriptions share one panel and one queue, and ClosePopup is what moves that
 * queue on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using Goal = Handelabra.OneDeckDungeon.View.TutorialDataModel.Goal;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Guides a tutorial game: the goal boxes show the active goals, a popup explains each state,
    /// action and activation the tutorial data names the first time it comes (one at a time: a popup
    /// due while another is open waits until that one is closed), and a goal met is replaced by the
    /// next. Progress is kept in the settings.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        private const string ProgressKey = "TutorialProgress";

        public TutorialGoalBox[] GoalBoxes;
        public GameObject PopupPanel;
        public TextMeshProUGUI PopupLabel;

        [NonSerialized] public TutorialDataModel Model;
        private GameController _gameController;
        private readonly Queue<Action> _waitingPopups = new Queue<Action>();

        public void Configure(GameController gameController)
        {
            _gameController = gameController;
            Model = new TutorialDataModel(Resources.Load<TextAsset>("Tutorial").text);
            Model.LoadSaveState(PlayerPrefs.GetString(ProgressKey, ""));
            gameController.ActionPerformed += ActionPerformed;
            // Activations are looked up by their type name, and ShowPopup ignores a null popup.
            gameController.ActivationAdded += a => ShowPopup(Model.GetPopup(activation: a.GetType().Name));
            ShowGoals();
        }

        private void ActionPerformed(GameAction action)
        {
            // A state change is looked up by the state it moves to, and every other action by its
            // type name.
            ShowPopup(action is ChangeStateAction change ? Model.GetPopup(change.ToStateController.StateType) : Model.GetPopup(action: action.GetType().Name));
            // Goals are removed or replaced inside the loop, so the matching goals are copied to a
            // list first. Every goal one action meets is handled in the same pass.
            foreach (TutorialGoal goal in Model.ActiveGoals.Where(g => IsMet(g.Identifier, action)).ToList())
            {
                goal.Accomplished = true;
                TutorialGoal next = Model.FindNextGoal(goal);
                if (next == null)
                {
                    Model.RemoveActiveGoal(goal);
                }
                else
                {
                    Model.ReplaceActiveGoal(goal, next);
                }
                // Progress is saved and the boxes redrawn after each goal, so the settings and the
                // display follow every change.
                PlayerPrefs.SetString(ProgressKey, Model.GetSaveState());
                ShowGoals();
            }
        }

        private bool IsMet(Goal goal, GameAction action)
        {
            // This is null unless the action moved a die onto a challenge box. Only the three fill
            // goals read it.
            var box = (action as MoveDieAction)?.ToLocationController as ChallengeBoxController;
            // EquipItem, IdentifyPotion and LevelUp read the game's state rather than the action,
            // so any action after that state holds meets them. A goal not listed is met only by a
            // won game over.
            return goal switch
            {
                Goal.Explore => action is ExploreAction,
                Goal.OpenDoor => action is OpenDoorAction,
                Goal.FillDungeonBox => box != null && box.IsFullyCovered,
                Goal.FillArmorBox => box != null && box.IsFullyCovered && box.IsArmor,
                Goal.FillMultiBox => box != null && box.IsFullyCovered && box.IsMultiBox,
                Goal.SurviveCombat => action is LeaveRoomAction leave && leave.RoomBeingLeft.IsFoe,
                Goal.SurvivePeril => action is LeaveRoomAction leave && leave.RoomBeingLeft.IsPeril,
                Goal.UseHeroicFeat => action.Source is HeroicFeatController,
                Goal.CreateHeroicDie => action is MoveDieAction move && move.MoveDieReason == MoveDieReason.Generate && move.DieBeingMoved.IsHeroic(),
                Goal.LearnSkill => action is GainSkillAction,
                Goal.EquipItem => _gameController.HeroCardControllers.Any(h => h.NumberOfItems > 0),
                Goal.IdentifyPotion => _gameController.ActivePotionControllers.Count() > _gameController.InitialPotionControllers.Count(),
                Goal.UseSkill => action is UseSkillAction,
                Goal.DrinkPotion => action is UsePotionAction,
                Goal.LevelUp => _gameController.CurrentLevelNumber > 1,
                Goal.Descend => action is DescendAction,
                Goal.FightBoss => action is RevealDungeonBossAction,
                _ => action is GameOverAction over && over.EndingResult == EndingResult.WonGame
            };
        }

        private void ShowGoals()
        {
            // Box i shows the i-th active goal. Boxes past the last goal are hidden, and goals
            // past the last box are not shown.
            for (int i = 0; i < GoalBoxes.Length; i++)
            {
                TutorialGoal goal = Model.ActiveGoals.ElementAtOrDefault(i);
                GoalBoxes[i].gameObject.SetActive(goal != null);
                if (goal != null)
                {
                    // goal is declared inside the loop, so clicking a box shows that box's own
                    // goal description.
                    GoalBoxes[i].Configure(goal, () => ShowPopup(goal.Description));
                }
            }
        }

        private void ShowPopup(TutorialPopup popup)
        {
            // While the panel is open, the popup is marked pending and queued. The queued call
            // comes back through here after a close, finds the panel shut, and then marks it
            // shown.
            if (popup != null && PopupPanel.activeSelf)
            {
                popup.WillBeShown = true;
                _waitingPopups.Enqueue(() => ShowPopup(popup));
            }
            else if (popup != null)
            {
                popup.WillBeShown = false;
                popup.HasBeenShown = true;
                // The popup is marked shown and saved before it is displayed.
                PlayerPrefs.SetString(ProgressKey, Model.GetSaveState());
                ShowPopup(popup.Text);
            }
        }

        private void ShowPopup(string text)
        {
            // Plain text, such as a goal description, waits in the same queue as data popups.
            if (PopupPanel.activeSelf)
            {
                _waitingPopups.Enqueue(() => ShowPopup(text));
                return;
            }
            // {Icon} templates become sprite tags.
            PopupLabel.text = text.ReplaceTemplates();
            PopupPanel.SetActive(true);
        }

        public void ClosePopup()
        {
            // The panel is hidden first so the dequeued call shows its popup instead of queuing
            // again. Each close shows at most one waiting popup, so two queued popups need two
            // closes.
            PopupPanel.SetActive(false);
            if (_waitingPopups.TryDequeue(out Action next))
            {
                next();
            }
        }
    }
}
