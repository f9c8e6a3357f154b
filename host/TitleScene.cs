/*
 * Builds the title scene. It sets up the camera with title music and camera controls, a music
 * manager, a grid initializer, and a Titlescreen wired to a start prompt and an animated title.
 */
using System.Collections.Generic;
using UnityEngine;
using B = Build;

/// <summary>The title scene: Titlescreen with its start prompt and animated title, and the scene's set-up objects.</summary>
public static class TitleScene
{
    public static void Build()
    {
        SharedUI.CameraAndEvents("music_title").gameObject.AddComponent<CameraControls>();
        B.Make<AudioSource>("MusicManager").gameObject.AddComponent<MusicManager>();
        B.Make<GridInitialize>("GridInitialize");
        Titlescreen title = B.Make<Titlescreen>("Titlescreen");
        title.triggerToStart = B.Go("TriggerToStart", title.gameObject, false);
        SharedUI.Loc("Text", title.triggerToStart, "ID_PRESS_TO_START");
        title.title = B.Go("Title", title.gameObject, false);
        // The title animator starts in idle, and a DISAPPEAR trigger moves it to disappear from
        // any state.
        B.Anim(title.title, new AnimatorController("idle").On("IDLE", "idle").On("DISAPPEAR", "disappear"));
        // Starts empty; nothing here adds managers.
        title.enemyManager = new List<EnemyManager>();
    }
}
