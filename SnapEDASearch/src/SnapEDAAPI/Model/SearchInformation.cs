/*
 * Shapes the JSON answer to a search for Newtonsoft.Json to fill: a page's results, the featured
 * part and the total hit count. Property names keep the underscores of the JSON fields, which
 * Newtonsoft matches without regard to case.
 */
using System.Collections.Generic;

namespace SnapEDAAPI.Model
{
  /// <summary>
  /// One page of a search: the hit count over all pages, the page's results and the featured part.
  /// </summary>
  public class SearchInformation
  {
    public int Hits { get; set; }
    public List<Result> Results { get; set; }
    public Result Featured { get; set; }
  }

  public class Result
  {
    public string Part_Number { get; set; }
    public string Manufacturer { get; set; }
    public string Type { get; set; }
    public string Short_Description { get; set; }
    public string Organization_Image_100_20 { get; set; }
    public bool Has_Symbol { get; set; }
    public bool Has_Footprint { get; set; }
    public bool Has_Datasheet { get; set; }
    public string Datasheeturl { get; set; }
    /// <summary>
    /// Holds the result's self link, read from the JSON field _links.
    /// </summary>
    public Links _Links { get; set; }
    public List<PartModel> Models { get; set; }
  }

  public class Links
  {
    public Link Self { get; set; }
  }

  public class Link
  {
    public string Href { get; set; }
  }

  public class PartModel
  {
    public ModelImage Symbol_Medium { get; set; }
    public ModelImage Package_Medium { get; set; }
  }

  public class ModelImage
  {
    public string Url { get; set; }
  }
}
