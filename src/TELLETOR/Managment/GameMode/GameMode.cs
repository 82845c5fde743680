namespace TELLETOR.Managment.GameMode
{
    /// <summary>
    /// The hunt a scene's GameController plays.
    /// </summary>
    public enum GameMode
    {
        MouseHunt,
        FishHunt,
    }
}
