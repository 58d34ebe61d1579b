/*
 * Adds DisableObject to a fresh object and checks that it stays active until at least 1.9 seconds
 * of game time, then turns inactive within RunUntil's limit of 10. Reset before and after keeps
 * loop state from leaking between tests.
 */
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
}
