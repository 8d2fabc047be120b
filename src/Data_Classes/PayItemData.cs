/*
 * A pay item on one object, with its AECMERGE text, compute method and resulting quantity.
 */
namespace GalviVio.Data_Classes
{
    public class PayItemData
    {
        public string PayItemId { get; set; }
        public string Description { get; set; }
        public ComputeMethodData ComputeMethodData { get; set; } = new ComputeMethodData();
        public double ComputedQuantity { get; set; }
    }
}
