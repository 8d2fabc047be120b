using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// The object's PELTELINEntityManager XData: the 1001 application name and the 1000 alignment name.
    /// </summary>
    public class EntityManagerXData
    {
        public List<TypedValue> XDataList { get; set; } = new List<TypedValue>();
    }
}
