namespace TELLETOR.Managment.GameMode
{
    /// <summary>
    /// Round states; Undefined is the value before GameController first writes one.
    /// </summary>
    public enum GameState
    {
        Undefined,
        Init,
        Game,
        End,
    }
}
