using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GalviVio.Data_Classes;

namespace GalviVio.Data_Loaders
{
    internal static class PayItemXmlDataLoader
    {
        /// <summary>
        /// Every pay item of the AECMERGE file, in file order.
        /// </summary>
        internal static List<PayItemData> LoadPayItemDataList(string aecMergeFilePath)
        {
            return XDocument.Load(aecMergeFilePath).Root.Elements("PayItem").Select(payItem => new PayItemData
            {
                PayItemId = (string)payItem.Attribute("PayItemId"),
                Description = (string)payItem.Attribute("Description"),
                ComputeMethodData = new ComputeMethodData
                {
                    UnitOfMeasure = (string)payItem.Attribute("UnitOfMeasure"),
                    ComputeMethod = (string)payItem.Attribute("ComputeMethod")
                }
            }).ToList();
        }

        /// <summary>
        /// Adds the object's selected pay items (all of them when selectedPayItemIds is null) with
        /// their AECMERGE data; an id the file lacks gets no compute method. Returns true when the
        /// file cannot be read.
        /// </summary>
        internal static bool LoadPayItemData(QuantityTakeoffObjectData quantityTakeoffObjectData, List<string> selectedPayItemIds, string aecMergeFilePath)
        {
            List<PayItemData> aecMergePayItems;
            try
            {
                aecMergePayItems = LoadPayItemDataList(aecMergeFilePath);
            }
            catch (System.Exception)
            {
                return true;
            }

            foreach (string payItemId in quantityTakeoffObjectData.PayItemXData.PayItemIdsList)
            {
                if (selectedPayItemIds != null && !selectedPayItemIds.Contains(payItemId)) continue;

                quantityTakeoffObjectData.PayItemDataList.Add(aecMergePayItems.FirstOrDefault(p => p.PayItemId == payItemId) ?? new PayItemData { PayItemId = payItemId });
            }
            return false;
        }
    }
}
