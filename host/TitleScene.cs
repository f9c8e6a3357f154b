using System.Collections.Generic;
using UnityEngine;

/// <summary>The title scene: Titlescreen with its start prompt and animated title, and the scene's set-up objects.</summary>
public static class TitleScene
{
    public static void Build()
    {
        SharedUI.CameraAndEvents("music_title").gameObject.AddComponent<CameraControls>();
        global::Build.Make<AudioSource>("MusicManager").gameObject.AddComponent<MusicManager>();
        global::Build.Make<GridInitialize>("GridInitialize");
        Titlescreen title = global::Build.Make<Titlescreen>("Titlescreen");
        title.triggerToStart = global::Build.Go("TriggerToStart", title.gameObject, false);
        SharedUI.Loc("Text", title.triggerToStart, "ID_PRESS_TO_START");
        title.title = global::Build.Go("Title", title.gameObject, false);
        global::Build.Anim(title.title, new AnimatorController("idle").On("IDLE", "idle").On("DISAPPEAR", "disappear"));
        title.enemyManager = new List<EnemyManager>();
    }
}
