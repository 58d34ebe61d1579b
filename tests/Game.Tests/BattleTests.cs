using Xunit;

public class BattleTests
{
    // ComLayer.SetRoleLayer and the scene-action stop share one stack a tag: the newest holder's
    // setting is in force, releasing it re-applies the one below, and the original comes back only
    // when the last holder lets go.
    [Fact]
    public void SharedRoleLayerIsRestoredOnlyWhenTheLastHolderReleases()
    {
        string layer = "Default";
        ShareThingDelegate through = ShareThingManage.Push("role_layer_test", o => layer = "noCollierRole", o => layer = "Default");
        ShareThingDelegate hidden = ShareThingManage.Push("role_layer_test", o => layer = "Hide", o => layer = "Default");
        Assert.Equal("Hide", layer);

        hidden.Release();
        Assert.Equal("noCollierRole", layer);

        through.Release();
        Assert.Equal("Default", layer);
        Assert.Null(ShareThingManage.GetManage("role_layer_test"));
    }
}
