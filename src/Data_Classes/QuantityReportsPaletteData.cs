namespace GalviVio.Data_Classes
{
    /// <summary>
    /// The "AdhocReport" window: stations in feet, offsets as positive distances left and right.
    /// </summary>
    public class QuantityReportsPaletteData : PaletteData
    {
        public double StartingStation { get; set; }
        public double EndingStation { get; set; }
        public double OffsetLeft { get; set; }
        public double OffsetRight { get; set; }
    }
}
