namespace TELLETOR.Managment.GameMode
{
    /// <summary>
    /// A round's rules as GameController drives them: Initialize, Loop until IsFinished, then
    /// Deinitialize.
    /// </summary>
    public interface BaseGameMode
    {
        void Initialize();
        void Loop(float dt);
        void Deinitialize();
        bool IsFinished();
        void DrawGizmos(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings);
    }
}
