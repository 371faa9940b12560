using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// One option of an effect: its text, with {Icon} templates, and what choosing it does.
    /// </summary>
    public class EffectChoice
    {
        public EffectChoice(string outputString, Action action, int choiceIndex)
        {
            this.OutputString = outputString;
            this.Action = action;
            this.ChoiceIndex = choiceIndex;
        }

        public string OutputString { get; private set; }
        public Action Action { get; private set; }
        public int ChoiceIndex { get; private set; }
    }
}
