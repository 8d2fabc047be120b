using System.Collections.Generic;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// The pay item ids of the object's PELTELINPayItems XData.
    /// </summary>
    public class PayItemXData
    {
        public List<string> PayItemIdsList { get; set; } = new List<string>();
    }
}
