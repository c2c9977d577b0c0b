namespace PrireRa.IndustryToolDesktop.Managers
{
    // The Xi'an project's area-sheet reader (registered in ViewModelLocator.cs, read by
    // MapAndCopterRefViewModelBase2.RedrawXiAnAreaMarkersAsync, which nothing calls) is not in the repo: no areas.
    public class ExcelReaderForXiAnProject
    {
        public System.Collections.Generic.List<XiAnArea> Areas { get; } = new System.Collections.Generic.List<XiAnArea>();
    }

    public class XiAnArea
    {
        public string AreaID { get; set; }
        public string Name { get; set; }
        public System.Collections.Generic.List<XiAnPoint> Points { get; } = new System.Collections.Generic.List<XiAnPoint>();
    }

    public class XiAnPoint
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
