// The start: the host's part, as Unity's player and the game's scenes would do it. It names the
// project's own layers (Unity's project settings), builds the first scene's object (the logo scene:
// LogoResolution, whose resource check loads the main scene), and registers what the main scene
// holds, built when the game loads "main": the "GameCameraHost" camera rig, the "UI Root" with
// NGUIManager and its "Camera", and the object that carries MainThread. Then the game goes its own
// way, frame by frame.
using UnityEngine;
using cn.sharesdk.unity3d;

public static class BootScene
{
    /// <summary>
    /// The project's own layers (user layers 8 and up), which its project settings would name.
    /// </summary>
    public static void RegisterLayers()
    {
        LayerMask.SetLayerName(8, "NGUI");
        LayerMask.SetLayerName(9, "UI_HIGHT");
        LayerMask.SetLayerName(10, "noCollierRole");
        LayerMask.SetLayerName(11, "ui_animation");
    }

    /// <summary>
    /// Starts the program at its first scene: the layers, the main scene registered with the engine,
    /// the logo scene built. Its Awake runs now.
    /// </summary>
    public static LogoResolution Start()
    {
        RegisterLayers();
        Application.RegisterLevel("main", () => Build());

        // The logo scene holds one object, a prefab instance whose art is missing: the placeholder
        // carries LogoResolution with a part for each field (its camera, the splashes' fades). The
        // update panel (ResUpdatePanel: its texts, progress bar and dialogs) is a part of it, its
        // dialogs hidden until shown.
        GameObject prefab = Resources.Load<LogoResolution>("LogoResolution").gameObject;
        prefab.SetActive(false);
        GameObject logo = Object.Instantiate(prefab);
        logo.name = "LogoResolution";
        GameObject panel = Object.Instantiate(Resources.Load<UI.ResUpdatePanel>("ResUpdatePanel").gameObject);
        panel.name = "ResUpdatePanel";
        panel.transform.SetParent(logo.transform, false);
        UI.ResUpdatePanel update = panel.GetComponent<UI.ResUpdatePanel>();
        update.dialog1.gameObject.SetActive(false);
        update.dialog2.gameObject.SetActive(false);
        logo.SetActive(true);
        return logo.GetComponent<LogoResolution>();
    }

    /// <summary>
    /// Builds the main scene's objects. Their Awake runs now, their Start on the next frame.
    /// </summary>
    public static MainThread Build()
    {
        // MainThread starts first, as the project's script execution order has it: the agents that
        // NGUIManager.Start creates reach the game through MainThread.instance.
        GameObject main = new GameObject("MainThread");
        main.AddComponent<ShareSDK>();
        MainThread mainThread = main.AddComponent<MainThread>();

        // The camera rig: "Camera" holds the three preset cameras (GameCameraController.Type),
        // tagged MainCamera: the one SetCamera shows is the scene's Camera.main.
        GameObject host = new GameObject("GameCameraHost");
        host.SetActive(false);
        GameCameraController cameraCtrl = host.AddComponent<GameCameraController>();
        GameObject rig = Child(host, "Camera");
        string[] presets = { "Zhaodou", "Tafang", "HaiGang" };
        cameraCtrl.m_cams = new Camera[presets.Length];
        for (int i = 0; i < presets.Length; i++)
        {
            cameraCtrl.m_cams[i] = Child(rig, presets[i]).AddComponent<Camera>();
            // Up and back from the followed role, looking down at it; the scene's art holds the real placement.
            cameraCtrl.m_cams[i].transform.localPosition = new Vector3(0f, 10f, -10f);
            cameraCtrl.m_cams[i].transform.localEulerAngles = new Vector3(45f, 0f, 0f);
            cameraCtrl.m_cams[i].tag = "MainCamera";
        }
        cameraCtrl.currentCamera = cameraCtrl.m_cams[0];
        // The sound listener's follower, which the scene holds beside the cameras.
        Child(host, "SndFollowCamera").AddComponent<SndFollowCamera>();
        host.SetActive(true);

        // The UI root is a prefab instance in the scene. Its art is missing, so it loads as the
        // blank placeholder: NGUIManager with an empty child for each panel field.
        GameObject prefab = Resources.Load<NGUIManager>("UI Root").gameObject;
        prefab.SetActive(false);
        GameObject ui = Object.Instantiate(prefab);
        ui.name = "UI Root";
        ui.layer = LayerMask.NameToLayer("NGUI");
        ui.AddComponent<UIRoot>();
        GameObject uiCamera = Child(ui, "Camera");
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        // The HUD layers (blood bars, names, gestures) are a prefab instance under the UI root.
        GameObject hud = Object.Instantiate(Resources.Load<HUDRoot>("HUDRoot").gameObject);
        hud.name = "HUDRoot";
        hud.transform.SetParent(ui.transform, false);
        ui.SetActive(true);
        return mainThread;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.layer = parent.layer;
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The open panel of that type, or null while it is not shown.
    /// </summary>
    public static UIPanelBase ShownPanel(UIPanelName.PanelNameType type)
    {
        // The panel cache exists once NGUIManager has started, which MainThread.Init waits for.
        if (MainThread.instance == null || NGUIManager.instance == null)
        {
            return null;
        }
        UIPanelBase panel = NGUIManager.instance.GetPanel(type);
        return panel != null && panel.gameObject.activeInHierarchy ? panel : null;
    }
}
