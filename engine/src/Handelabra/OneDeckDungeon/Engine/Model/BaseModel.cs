namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// Base of every piece of game state; controllers are found again by their model.
    /// </summary>
    [System.Serializable]
    public abstract class BaseModel
    {
    }
}
