/*
 * Copies the application and alignment names out of an XData list already read from the object
 * into its EntityManagerData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using GalviVio.Data_Classes;

namespace GalviVio.Data_Loaders
{
    internal static class EntityManagerDataLoader
    {
        /// <summary>
        /// The 1001 application name and the 1000 alignment name of the entity manager XData.
        /// </summary>
        internal static void LoadEntityManagerData(QuantityTakeoffObjectData quantityTakeoffObjectData)
        {
            // If a code repeats, the last value wins. An empty list leaves both names null.
            foreach (TypedValue tv in quantityTakeoffObjectData.EntityManagerXData.XDataList)
            {
                if (tv.TypeCode == 1001) { quantityTakeoffObjectData.EntityManagerData.ApplicationName = tv.Value.ToString(); }
                else if (tv.TypeCode == 1000) { quantityTakeoffObjectData.EntityManagerData.AlignmentName = tv.Value.ToString(); }
            }
        }
    }
}
