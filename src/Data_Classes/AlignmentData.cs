using Autodesk.AutoCAD.DatabaseServices;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// An alignment as the palettes list it; "&lt;None&gt;" has no ObjectId.
    /// </summary>
    public class AlignmentData
    {
        public ObjectId ObjectId { get; set; }
        public string Name { get; set; }
        public double StartingStation { get; set; }
        public double EndingStation { get; set; }
    }
}
