/*
 * Builds every HTML page the search form shows, as whole strings. Page wraps each body in one
 * stylesheet, and interactive elements get their handlers from Call, which writes window.external
 * calls, so every click reaches a public method of the hosting form by name. A search result is
 * built in two steps: GenerateSearchPageTable makes the listing and its paging links, and
 * GenerateSearchPage puts a search box above it. A paging link passes back the word "next" or
 * "previous", which CalculatePage turns into a number.
 */
using System;
using System.Text;
using System.Web;
using SnapEDAAPI.Model;

namespace SnapEDASearch
{
  /// <summary>
  /// Builds the pages that the form's web browsers show. The pages are the user's controls: their
  /// scripts call the form's public methods through window.external.
  /// </summary>
  public static class SnapEDAPageGenerator
  {
    /// <summary>
    /// How many results the service answers a page with.
    /// </summary>
    public const int ResultsPerPage = 10;

    private const string Style = @"
      body { font-family: Arial, sans-serif; font-size: 13px; color: #333; background: #fafafa; }
      table { border-collapse: collapse; width: 100%; }
      th, td { padding: 6px; border-bottom: 1px solid #ddd; text-align: left; }
      tr.row, .featured, .paging a { cursor: pointer; }
      .featured { padding: 6px; background: #eef2f6; }
      .no-result { margin-top: 40px; color: #888; text-align: center; }
      .comboBox { width: 100%; padding: 4px; }
      .part { width: 50%; }
      .average-price { text-align: right; }
      .url-button, .url-button-disabled { margin: 4px 0; padding: 6px 12px; border: 0; color: #fff; background: #304e70; }
      .url-button-disabled { background: #c4c4c4; }";

    /// <summary>
    /// The meta tag asks an Internet Explorer engine for its newest document mode. onload is
    /// inserted as given, so callers pass attribute-encoded text such as Call's result.
    /// </summary>
    private static string Page(string body, string script = "", string onload = "")
    {
      return "<!DOCTYPE html><html><head><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\" /><style>" + Style + "</style><script>"
        + script + "</script></head><body onload=\"" + onload + "\">" + body + "</body></html>";
    }

    private static string SearchBox(string query)
    {
      // Submitting passes page '1', a string that CalculatePage parses, and returns false so the
      // form itself never navigates.
      return string.Format(@"<form onsubmit=""window.external.Search(document.getElementById('query').value, '1'); return false;"">
        <input id=""query"" type=""text"" size=""60"" value=""{0}"" /> <input type=""submit"" class=""url-button"" value=""Search"" /></form>", HttpUtility.HtmlAttributeEncode(query));
    }

    /// <summary>
    /// A script call in an HTML attribute.
    /// </summary>
    private static string Call(string method, params object[] arguments)
    {
      // Strings become JavaScript-escaped single-quoted literals and other arguments their
      // ToString text; the whole call is then attribute-encoded for a double-quoted attribute.
      // Call("Search", "lm358", "next") yields window.external.Search('lm358', 'next') with its
      // quotes as entities, which the browser decodes before running it. A null argument is not a
      // string here, and its ToString throws.
      return HttpUtility.HtmlAttributeEncode("window.external." + method + "(" + string.Join(", ", Array.ConvertAll(arguments,
        argument => argument is string text ? "'" + HttpUtility.JavaScriptStringEncode(text) + "'" : argument.ToString())) + ")");
    }

    private static string Image(string url)
    {
      // A missing URL gives no tag at all, not an empty image.
      return string.IsNullOrEmpty(url) ? string.Empty : "<img src=\"" + HttpUtility.HtmlAttributeEncode(url) + "\" />";
    }

    public static string GenerateSplashPage()
    {
      return Page("<h1>SnapEDA Search</h1><p>Search for symbols and footprints by part number, manufacturer or description.</p>" + SearchBox(string.Empty));
    }

    /// <summary>
    /// The page a paging link asks for: "next" or "previous" from the current page, or a page
    /// number; anything else is the first page.
    /// </summary>
    public static int CalculatePage(string page, int currentPage)
    {
      // For example ("next", 3) gives 4, ("previous", 1) stays at 1, "5" gives 5, and "0" or "abc"
      // gives 1. "next" has no upper bound; the listing only offers it before the last page.
      switch (page)
      {
        case "next":
          return currentPage + 1;
        case "previous":
          return Math.Max(currentPage - 1, 1);
        default:
          return int.TryParse(page, out int pageNumber) && pageNumber > 0 ? pageNumber : 1;
      }
    }

    public static string GenerateSearchPageTable(SearchInformation searchInformation, string query, int page)
    {
      // No hits means only a notice: no table, no paging, and Results is not read.
      if (searchInformation.Hits == 0)
      {
        return "<p class=\"no-result\">No results found for \"" + HttpUtility.HtmlEncode(query) + "\".</p>";
      }

      var html = new StringBuilder();
      Result featured = searchInformation.Featured;
      if (featured != null)
      {
        html.AppendFormat("<div class=\"featured\" onclick=\"{0}\">Sponsored: {1} <b>{2}</b> {3}</div>", Call("SelectSponsoredPart"),
          Image(featured.Organization_Image_100_20), HttpUtility.HtmlEncode(featured.Part_Number), HttpUtility.HtmlEncode(featured.Short_Description));
      }

      html.Append("<table><tr><th></th><th>Part number</th><th>Manufacturer</th><th>Description</th></tr>");
      // Rows are numbered from 1, and that number is what SelectRow receives.
      for (int row = 1; row <= searchInformation.Results.Count; row++)
      {
        Result result = searchInformation.Results[row - 1];
        html.AppendFormat("<tr class=\"row\" onclick=\"{0}\"><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>", Call("SelectRow", row),
          Image(result.Organization_Image_100_20), HttpUtility.HtmlEncode(result.Part_Number), HttpUtility.HtmlEncode(result.Manufacturer), HttpUtility.HtmlEncode(result.Short_Description));
      }

      // Ceiling division: 25 hits give (25 + 9) / 10 = 3 pages, 30 give 3, 31 give 4.
      int pages = (searchInformation.Hits + ResultsPerPage - 1) / ResultsPerPage;
      html.AppendFormat("</table><p class=\"paging\">{0} results, page {1} of {2} ", searchInformation.Hits, page, pages);
      // Paging links carry the query and a word rather than a number; CalculatePage resolves the
      // word against the current page.
      if (page > 1)
      {
        html.AppendFormat("<a onclick=\"{0}\">&lt; Previous</a> ", Call("Search", query, "previous"));
      }
      if (page < pages)
      {
        html.AppendFormat("<a onclick=\"{0}\">Next &gt;</a>", Call("Search", query, "next"));
      }
      return html.Append("</p>").ToString();
    }

    public static string GenerateSearchPage(string query, string tableHtml)
    {
      return Page(SearchBox(query) + tableHtml);
    }

    /// <summary>
    /// With buttons, the page starts the part's price list.
    /// </summary>
    public static string GenerateDetailPage(string organizationImageUrl, string partNumber, string description, string modelImageUrl, bool showButtons)
    {
      string buttons = string.Format(@"<p><input type=""button"" class=""url-button"" value=""Download"" onclick=""{0}"" />
        <input type=""button"" class=""url-button"" value=""View on SnapEDA"" onclick=""{1}"" />
        <input type=""button"" class=""url-button"" value=""Datasheet"" onclick=""{2}"" /></p>", Call("Download"), Call("ViewOnSnapEDA"), Call("SeeDatasheetPDF"));

      // With buttons, onload runs ChangeOffer(0) so the first offer is asked for as the page
      // opens; without them the page makes no script call.
      return Page(Image(organizationImageUrl) + "<h2>" + HttpUtility.HtmlEncode(partNumber) + "</h2><p>" + HttpUtility.HtmlEncode(description) + "</p>"
        + Image(modelImageUrl) + (showButtons ? buttons : string.Empty), string.Empty, showButtons ? Call("ChangeOffer", 0) : string.Empty);
    }

    public static string GenerateDownloadCompletePage()
    {
      return Page("<h2>Download complete</h2><p>The part has been imported.</p>");
    }

    /// <summary>
    /// The seller list calls select_click(event), which shows the chosen seller's offer.
    /// </summary>
    public static string GeneratePriceListPage(string sellersSelectHtml, string inStockQuantity, string logoUrl, string packaging, string pricesHtml)
    {
      // The seller markup must hold an element with id 'select' whose value parses as a base-10
      // integer. The seller and price markup go in unencoded; the stock count and packaging are
      // HTML-encoded.
      return Page(string.Format("<p>Seller</p>{0}<p>{1}</p><p>In stock: {2}</p><p>Packaging: {3}</p><table><thead><tr><th>Quantity</th><th>Price (USD)</th></tr></thead>{4}</table>",
        sellersSelectHtml, Image(logoUrl), HttpUtility.HtmlEncode(inStockQuantity), HttpUtility.HtmlEncode(packaging), pricesHtml),
        "function select_click(event) { window.external.ChangeOffer(parseInt(document.getElementById('select').value, 10)); return false; }");
    }
  }
}
