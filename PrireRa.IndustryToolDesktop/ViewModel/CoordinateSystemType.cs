namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Config keys under which a map screen keeps its last position (MapAndCopterRefViewModelBase2.Read/WriteDefaultMapPositionToConfig).
    /// </summary>
    public static class CoordinateSystemType
    {
        public const string CoordinateSystem = nameof(CoordinateSystem);
    }
}
