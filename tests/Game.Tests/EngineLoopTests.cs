using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class EngineLoopTests
{
    [Fact]
    public void DisableObjectHidesItsObjectAfterItsTimeOfGameTime()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("effect");
        go.AddComponent<DisableObject>();

        EngineLoop.RunUntil(() => Time.time >= 1.9f);
        Assert.True(go.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => !go.activeSelf, 10));
        EngineLoop.Reset();
    }

    // A UI fly effect that does not turn keeps its start heading: at 90 degrees it rises in the UI
    // plane, at its own depth.
    [Fact]
    public void FlyEffectSetsOffAtItsStartAngleInThePlane()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("fly");
        go.AddComponent<UIFlyFx>().Init(new UIFlyFx.Cxt(new Calc2DPos(Vector2.zero), new Calc2DPos(new Vector2(100f, 0f)), 90f, 0f, 0f, 10f, null));

        Assert.True(EngineLoop.RunUntil(() => go.transform.position != Vector3.zero, 10));
        Assert.True(go.transform.position.y > 0f);
        Assert.Equal(0f, go.transform.position.x, 3);
        Assert.Equal(0f, go.transform.position.z, 3);
        EngineLoop.Reset();
    }

    // A camera-path event played again while its path still runs puts the camera back, when the
    // path ends, where it stood before the first play.
    [Fact]
    public void CamAnimEventReplayedMidPathRestoresTheCameraOnFinish()
    {
        EngineLoop.Reset();
        Camera cam = new GameObject("MainCamera").AddComponent<Camera>();
        cam.transform.localPosition = new Vector3(0f, 5f, -5f);
        cam.fieldOfView = 60f;
        GameObject path = new GameObject("path");
        path.AddComponent<CameraPathAnimator>().animationTime = 1f;
        new GameObject("p0").transform.SetParent(path.transform, false);
        GameObject p1 = new GameObject("p1");
        p1.transform.SetParent(path.transform, false);
        p1.transform.localPosition = new Vector3(10f, 0f, 0f);
        SceneInteractionEvent ev = new SceneInteractionEvent();
        ev.m_camAnimList.Add(new SceneInteractionActionCamAnim { m_sceneObject = path, m_resetTransform = true });
        ev.Init();

        ev.Play();
        Assert.True(EngineLoop.RunUntil(() => cam.transform.localPosition.x >= 5f, 60));
        cam.fieldOfView = 30f; // the path's own fov change, which the stand-in does not make
        ev.Play();
        Assert.True(EngineLoop.RunUntil(() => !path.activeSelf, 60));
        Assert.Equal(60f, cam.fieldOfView);
        Assert.Equal(new Vector3(0f, 5f, -5f), cam.transform.localPosition);
        EngineLoop.Reset();
    }
}
