namespace GalviVio.Data_Classes
{
    /// <summary>
    /// A pay item's compute method and the formula parameters that XData may override. A
    /// QuantityValue of "0" lets the formula compute the quantity, and a QuantityFactor of "1"
    /// leaves it as it is.
    /// </summary>
    public class ComputeMethodData
    {
        public string ComputeMethod { get; set; }
        public string UnitOfMeasure { get; set; }
        public string QuantityValue { get; set; } = "0";
        public string QuantityFactor { get; set; } = "1";
        public string AddQty { get; set; } = "";
        public string Days { get; set; } = "";
        public string Layers { get; set; } = "";
        public string Pounds { get; set; } = "";
        public string Rate { get; set; } = "";
        public string Skip { get; set; } = "";
        public string Slope { get; set; } = "";
        public string Stripe { get; set; } = "";
        public string Thickness { get; set; } = "";
        public string Weight { get; set; } = "";
    }
}
