/*
 * Joins ILocation and IAttitude with a read-only Id and Name.
 */
using PrireRa.Geography;

namespace PrireRa.Copters
{
    /// <summary>
    /// 给地图用的
    /// </summary>
    public interface IVisibleStatus : ILocation, IAttitude
    {
        string Id { get; }
        string Name { get; }
    }
}
