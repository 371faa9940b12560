/*
 * Declares a GameActionView for this action with no members, so it keeps all base behavior.
 */
using UnityEngine;


using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.OneDeckDungeon;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using DG.Tweening;

namespace Handelabra.OneDeckDungeon.View
{
    public class PreventWoundsActionView : GameActionView
    {
    }
}
