/*
 * One takeoff run: its baseline alignment and the objects whose pay items become report rows.
 */
using System.Collections.Generic;

namespace GalviVio.Data_Classes
{
    public class QuantityTakeoffData
    {
        public AlignmentData BaselineAlignment { get; set; }
        public List<QuantityTakeoffObjectData> QuantityTakeoffObjectsList { get; set; } = new List<QuantityTakeoffObjectData>();
    }
}
