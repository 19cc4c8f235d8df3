namespace TABGPhoton.Common
{
    /// <summary>
    /// Operation codes. An event passed on from an operation keeps its code, so none of these is an EventCode.
    /// </summary>
    public enum OperationCode : byte
    {
        ClientInit,
        ProjectileSync,
        ChangeGroups = 248
    }

    public enum EventCode : byte
    {
        AppStats = 226,
        GameListUpdate = 229,
        GameList = 230,
        ErrorInfo = 251,
        Join = 255
    }

    public enum ParameterKey : byte
    {
        SyncWatcherIndex,
        SyncDestroy,
        SyncData,
        AddToGroup = 238,
        RemoveFromGroup = 239
    }

    public enum MatchMode
    {
        SOLO,
        SQUAD
    }

    public static class TABGKeys
    {
        public const string MATCHMODE_KEY = "MatchMode";
    }
}
