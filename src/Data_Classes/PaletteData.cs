namespace GalviVio.Data_Classes
{
    /// <summary>
    /// The choices a takeoff screen passes to GalviVio.ComputeQuantityTakeoff.
    /// </summary>
    public class PaletteData
    {
        public AlignmentData BaselineAlignmentData { get; set; }
        public bool IncludeXrefFiles { get; set; }
        public bool IncludeEntityManagerObjects { get; set; }
        public bool IncludeNonAlignmentAssociatedObjects { get; set; }
        public bool IncludeDrainageObjects { get; set; }
    }
}
