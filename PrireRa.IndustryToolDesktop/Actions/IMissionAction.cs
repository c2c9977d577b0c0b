namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>航点动作（MissionActionBase 实现）</summary>
    public interface IMissionAction
    {
    }

    /// <summary>按 FlightActionType / FlightCommand 匹配的动作</summary>
    public interface IMatcher
    {
    }

    /// <summary>集合航线内部的动作</summary>
    public interface IInnerAction
    {
    }

    /// <summary>不画航线的动作</summary>
    public interface INoFlightRoutDrawingAction
    {
    }

    /// <summary>在地图上显示的动作</summary>
    public interface IShowedOnMapAction
    {
    }

    /// <summary>可在地图上拖动的动作</summary>
    public interface IMouseMovableAction
    {
    }

    /// <summary>全景动作</summary>
    public interface IPanoramaAction
    {
    }

    public enum WorkResult
    {
        None,
        Working,
        Succeed,
        Failed,
        Canceled,
        WritedError
    }

    public enum ReadyResult
    {
        Ready,
        NotReady,
        NoNeedToDo
    }

    /// <summary>全景拍摄机器人的事件</summary>
    public enum EventType
    {
        Set_Yaw,
        Photo,
        Set_Loiter,
        Angle
    }
}
