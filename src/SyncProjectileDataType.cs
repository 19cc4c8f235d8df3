namespace Landfall.Network
{
    /// <summary>
    /// The first byte of a ProjectileSyncWatcher payload; Action is CallDoActionEvent's zero byte.
    /// </summary>
    public enum SyncProjectileDataType : byte
    {
        Action,
        Bool,
        Int,
        Float,
        Vector3,
        Vector3Vector3,
        RigidBody,
        RigidBodyVector3
    }
}
