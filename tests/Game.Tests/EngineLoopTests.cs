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
}
