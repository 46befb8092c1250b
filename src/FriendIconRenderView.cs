/*
 * A nested prefab whose instance-update hook does nothing.
 */
using utils;

using ISocialManager = Social.ISocialManager;

public class FriendIconRenderView : NestedPrefab
{
    protected override void instanceUpdated()
    {

    }
}
