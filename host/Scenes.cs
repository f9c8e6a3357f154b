using UnityEngine;

/// <summary>
/// The scenes the game loads by name, each built in code.
/// </summary>
public static class Scenes
{
    public const string SPLASH = "splash";

    public static void Build(string name)
    {
        if (name == SPLASH) SplashScene.Build();
        else if (name == GameConstants.SCENE_TITLE) TitleScene.Build();
        else if (name == GameConstants.SCENE_WAR_ROOM) WarRoomScene.Build();
        else if (name == GameConstants.SCENE_MAP1) LevelScene.Build();
        else Debug.LogError("Scene '" + name + "' couldn't be loaded");
    }
}
