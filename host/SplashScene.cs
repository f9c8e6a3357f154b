using UnityEngine;
using B = Build;

/// <summary>The first scene: the splash driver and the Grid object that stays for the whole run.</summary>
public static class SplashScene
{
    public static void Build()
    {
        SharedUI.CameraAndEvents("music_title");
        B.Make<Splash>("Splash");
        SharedUI.MakeGrid();
    }
}
