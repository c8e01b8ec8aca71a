using System.Collections.Generic;

namespace SnapEDAAPI.Model
{
  /// <summary>
  /// The sellers' offers of one part.
  /// </summary>
  public class PriceListInformation
  {
    public List<Offer> Offers { get; set; }
  }

  public class Offer
  {
    public Seller Seller { get; set; }
    public Prices Prices { get; set; }
    public string Product_url { get; set; }
    public int In_stock_quantity { get; set; }
    public string Logo_url { get; set; }
    public string Packaging { get; set; }
  }

  public class Seller
  {
    public string Name { get; set; }
  }

  public class Prices
  {
    /// <summary>
    /// Price breaks, a row each: the quantity, then the unit price.
    /// </summary>
    public List<string[]> USD { get; set; }
  }
}
