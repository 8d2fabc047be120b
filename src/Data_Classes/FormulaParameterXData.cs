using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace GalviVio.Data_Classes
{
    /// <summary>
    /// The object's PELTELINFormulaParameters XData, as GalviVio.ApplyFormulaParameterOverrides reads it.
    /// </summary>
    public class FormulaParameterXData
    {
        public List<TypedValue> FormulaParametersList { get; set; } = new List<TypedValue>();
    }
}
