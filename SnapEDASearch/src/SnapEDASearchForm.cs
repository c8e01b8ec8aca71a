/*
 * Hosts a search window whose three embedded browsers show search results, part details and seller
 * prices. Because the form is COM-visible and is each browser's ObjectForScripting, page script
 * can call its public methods through window.external. Search fills the result table and records
 * the query, page and result set. SelectRow or SelectSponsoredPart then set CurrentSelectedResult,
 * which Download, ViewOnSnapEDA, SeeDatasheetPDF and ChangeOffer all read, so those need a
 * selection first. Downloads need a logged-in user, taken from memory, from a file saved in the
 * temp folder, or from the login dialog, and unpack a zip whose Eagle files go to the importer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using EagleImporter;

using SnapEDAAPI;
using SnapEDAAPI.Model;

namespace SnapEDASearch
{
  [ComVisible(true)]
  public class SnapEDASearchForm : Form
  {
    /// <summary>
    /// Set only by the constructor; picks whether details show the symbol or the package image and
    /// which availability flag Download checks.
    /// </summary>
    private SearchType SearchType = SearchType.Symbol;

    /// <summary>
    /// Last successfully rendered search page; SelectRow indexes into its Results and
    /// SelectSponsoredPart reads its Featured part.
    /// </summary>
    private SearchInformation CurrentSearchResult;
    /// <summary>
    /// Null until a row or the sponsored part is selected; until then every reader throws and falls
    /// into its own catch block.
    /// </summary>
    private Result CurrentSelectedResult;

    /// <summary>
    /// Starts at page 1; Search hands it to CalculatePage and updates it only after a page renders.
    /// </summary>
    private int CurrentPage = 1;
    private string CurrentQuery = string.Empty;

    /// <summary>
    /// Keyed by the unencoded query text and the page number; only results with at least one hit
    /// are added, and nothing in this form removes entries, so a repeated page is served without a
    /// new request.
    /// </summary>
    private Dictionary<(string,int),SearchInformation> PagesCache = new Dictionary<(string,int),SearchInformation>();

    /// <summary>
    /// Null when the parameterless constructor is used, which makes Download report that no
    /// importer is set.
    /// </summary>
    private IEagleXMLFileImporter EagleXMLFileImporter;

    /// <summary>
    /// Logged-in user kept in memory; null when logged out.
    /// </summary>
    private UserInformation user;

    private IContainer components;
    private WebBrowser MainWebBrowser;
    private WebBrowser DetailWebBrowser;
    private LinkLabel LoginLinkLabel;
    private Label UserNameLabel;
    private WebBrowser PriceWebBrowser;

    /// <summary>
    /// A missing key or an unparsable value falls back to 14 days.
    /// </summary>
    public double TokenExpirationInDays
    {
      get {
        double tokenExpirationInDays;
        try {
          tokenExpirationInDays = double.Parse(ConfigurationManager.AppSettings[Properties.Resources.SnapEDATokenExpirationInDaysKey]);
        }
        catch {
          tokenExpirationInDays = 14;
        }
        return tokenExpirationInDays;
      }
    }

    /// <summary>
    /// Filled by Download with the elements the importer reports across all extracted Eagle files;
    /// cleared at the start of each import.
    /// </summary>
    public List<(string ElementName, string SchematicOrPcb, bool notSupported)> ImportedElements = new List<(string ElementName, string SchematicOrPcb, bool notSupported)>();

    /// <summary>
    /// Form widths in pixels for the wide layout with the detail panes and for the narrow
    /// search-only layout; LabelOffset is how far the login labels shift between them.
    /// </summary>
    private const int FullScreenWidth = 1460;
    private const int SearchOnlyScreenWidth = 900;
    private const int LabelOffset = 282;
    /// <summary>
    /// Net label shift currently applied, 0 at the designer positions; RefreshLayoutForm compares
    /// against it so labels are not moved twice.
    /// </summary>
    private int LabelsXOffset;

    /// <summary>
    /// The link text doubles as the login state: LoginLinkLabel_LinkClicked switches on it.
    /// </summary>
    private const string LogInText = "Log In";
    private const string LogoutText = "Logout";

    public SnapEDASearchForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The chained base constructor builds the controls before the mode and importer are stored.
    /// </summary>
    public SnapEDASearchForm(SearchType searchType, IEagleXMLFileImporter eagleXMLFileImporter) : this()
    {
      SearchType = searchType;
      EagleXMLFileImporter = eagleXMLFileImporter;
    }

    /// <summary>
    /// The splash page and script bridges are set first, then the window narrows, then a saved
    /// login is restored if its token has not expired.
    /// </summary>
    private void SnapEDASearchForm_Load(object sender, EventArgs e)
    {
      MainWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateSplashPage();
      DetailWebBrowser.DocumentText = string.Empty;

      MainWebBrowser.ObjectForScripting = this;
      DetailWebBrowser.ObjectForScripting = this;
      PriceWebBrowser.ObjectForScripting = this;

      // From the designer width this sets 900 px and moves the labels by -282, leaving
      // LabelsXOffset at -282.
      RefreshLayoutForm(SearchOnlyScreenWidth, -LabelOffset);

      InitializeUser(GetUserInformationFromSerializedFile());
    }

    private void LoginLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      switch (LoginLinkLabel.Text)
      {
        case LogInText:
          // A valid result has already been saved to disk by GetUserInformationFromLoginForm.
          user = GetUserInformationFromLoginForm();

          if (IsValidUser(user))
          {
            UserNameLabel.Text = user.Username;
            LoginLinkLabel.Text = LogoutText;
          }
          else
          {
            // A cancelled or invalid login leaves the form logged out.
            user = null;
          }
          break;

        case LogoutText:
          UserNameLabel.Text = string.Empty;
          LoginLinkLabel.Text = LogInText;

          LogoutUser();

          break;
      }
    }

    /// <summary>
    /// Does nothing for null, invalid or expired users, so callers can pass the result of any
    /// lookup directly.
    /// </summary>
    public void InitializeUser(UserInformation user)
    {
      if (IsValidUser(user) && ValidateTokenExpiration(user.Creation_Date))
      {
        this.user = user;
        UserNameLabel.Text = user.Username;
        LoginLinkLabel.Text = LogoutText;
      }
    }

    private void SetWindowWidth(int width)
    {
      Width = width;
      this.CenterToScreen();
    }

    private void RelocateLabels(int xOffset)
    {
      UserNameLabel.Left += xOffset;
      LoginLinkLabel.Left += xOffset;

      this.CenterToScreen();
    }

    /// <summary>
    /// Labels move only when the width actually changes and the requested offset differs from the
    /// applied one. Example: after Load (900 px, -282), SelectRow asks for 1460 and +282, so the
    /// labels gain 282 px and LabelsXOffset becomes 282; a second SelectRow does nothing because
    /// Width already matches.
    /// </summary>
    private void RefreshLayoutForm(int formWidth, int labelsXOffset)
    {
      if (Width != formWidth)
      {
        SetWindowWidth(formWidth);
        if (labelsXOffset != LabelsXOffset)
        {
          RelocateLabels(labelsXOffset);
          LabelsXOffset = labelsXOffset;
        }
      }
    }

    /// <summary>
    /// Declared async void so page script can call it without awaiting; CalculatePage turns the
    /// page string into a page number, given CurrentPage.
    /// </summary>
    public async void Search(string query, string page)
    {
      // The browser is disabled while the request awaits so its page cannot start another search,
      // and the finally block re-enables it on every path.
      try
      {
        ((Control)MainWebBrowser).Enabled = false;

        RefreshLayoutForm(SearchOnlyScreenWidth, -LabelOffset);

        int pageNumber = SnapEDAPageGenerator.CalculatePage(page, CurrentPage);

        SearchInformation searchResult;

        // The cache uses the unencoded query; only the API request is URL-encoded.
        if (PagesCache.ContainsKey((query, pageNumber)))
        {
          searchResult = PagesCache[(query, pageNumber)];
        }
        else
        {
          searchResult = await RESTfulAPICalls.PaginatedSearch(System.Web.HttpUtility.UrlEncode(query), pageNumber);

          // Searches with no hits are not cached, so they are requested again next time.
          if (searchResult.Hits > 0)
          {
            PagesCache.Add((query, pageNumber), searchResult);
          }
        }

        string tableHtml = SnapEDAPageGenerator.GenerateSearchPageTable(searchResult, query, pageNumber);

        MainWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateSearchPage(query, tableHtml);

        // State changes only after the page renders, so a failed search keeps the previous query,
        // page and results for paging and row selection.
        CurrentQuery = query;
        CurrentPage = pageNumber;
        CurrentSearchResult = searchResult;
      }
      catch
      {
        // On any failure the query is still shown, with an error message in place of the table.
        MainWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateSearchPage(query, "<p class=\"no-result\">An error occured. Please try again.</p>");
      }
      finally
      {
        ((Control)MainWebBrowser).Enabled = true;
      }
    }

    /// <summary>
    /// Checks run in order: the part must have the requested kind of model, an importer must be
    /// set, then a user must be available, which may open the login dialog. Any exception,
    /// including a missing selection or a failed request, ends in the generic download error
    /// message.
    /// </summary>
    public async void Download()
    {
      try
      {
        if (SearchType == SearchType.Symbol && !CurrentSelectedResult.Has_Symbol)
        {
          MessageBox.Show(string.Format(Properties.Resources.DownloadPartNotAvailableMessage, "symbol"), Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }

        if (SearchType == SearchType.Footprint && !CurrentSelectedResult.Has_Footprint)
        {
          MessageBox.Show(string.Format(Properties.Resources.DownloadPartNotAvailableMessage, "footprint"), Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }

        UserInformation user = GetUserInformation();

        if (EagleXMLFileImporter != null)
        {
          if (user != null)
          {

            // The reference argument is sent only when the part has a non-empty Type; otherwise
            // null is passed.
            var response = await RESTfulAPICalls.Download(CurrentSelectedResult.Part_Number, CurrentSelectedResult.Manufacturer, user.Token, Properties.Resources.EagleFormat, CurrentSelectedResult.Type, CurrentQuery, Properties.Resources.Plugin, string.IsNullOrEmpty(CurrentSelectedResult.Type) ? null : Properties.Resources.Ref);
            // An empty or whitespace path from DownloadFile is reported as the file being
            // unavailable.
            var filePath = await HttpHelper.DownloadFile(response.Url, Path.GetTempPath());

            if (!string.IsNullOrWhiteSpace(filePath))
            {
              string filePathWithoutExtension = Path.GetFileNameWithoutExtension(filePath);

              // A random suffix gives each extraction its own folder, so repeated downloads of the
              // same archive unpack into different folders.
              string extractionPath = Path.Combine(Path.GetTempPath(), filePathWithoutExtension + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));

              ZipFile.ExtractToDirectory(filePath, extractionPath);

              // Each file's elements are appended after it is processed, so the list covers every
              // matching Eagle file at any depth.
              ImportedElements.Clear();
              foreach (string file in Directory.GetFiles(extractionPath, Properties.Resources.EagleFilePattern, SearchOption.AllDirectories))
              {
                EagleXMLFileImporter.ProcessEagleXMLFile(file);
                ImportedElements.AddRange(EagleXMLFileImporter.ImportedElements);
              }

              // The icon becomes a warning when the importer reports unsupported items.
              MessageBox.Show(EagleXMLFileImporter.GenerateImportedElementsMessage(ImportedElements), "Import Eagle Part", MessageBoxButtons.OK, EagleXMLFileImporter.HasNotSupportedItems ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

              // Cleanup failures are ignored so they cannot turn a finished import into a download
              // error.
              try {
                Directory.Delete(extractionPath, true);
                File.Delete(filePath);
              }
              catch {
                //Intentionally empty
              }

              // The completion page and the offer to close appear only if at least one imported
              // element is supported; answering Yes closes the form.
              if (ImportedElements.Where(item => item.notSupported == false).Count() > 0)
              {
                DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDownloadCompletePage();

                if (MessageBox.Show(this, Properties.Resources.DownloadNextStepMessage, Properties.Resources.DownloadMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                  Close();
                }
              }
            }
            else
            {
              MessageBox.Show(Properties.Resources.DownloadFileNotAvailableMessage, Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
          }
          else
          {
            MessageBox.Show(Properties.Resources.DownloadLoginRequiredMessage, Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
        }
        else
        {
          MessageBox.Show(Properties.Resources.DownloadImporterNotSpecifiedMessage, Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
      catch
      {
        MessageBox.Show(Properties.Resources.DownloadErrorMessage, Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Appends the selection's self link to the configured base URI; a missing link leaves just the
    /// base URI, and any failure shows an error dialog.
    /// </summary>
    public void ViewOnSnapEDA()
    {
      try
      {
        System.Diagnostics.Process.Start(ConfigurationManager.AppSettings[Properties.Resources.SnapEDABaseUriKey] + CurrentSelectedResult._Links?.Self?.Href);
      }
      catch
      {
        MessageBox.Show(Properties.Resources.ViewOnSnapEDAErrorMessage, Properties.Resources.ViewOnSnapEDAMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public void SeeDatasheetPDF()
    {
      try
      {
        // Only absolute http or https URLs reach Process.Start; any other scheme, a relative value
        // or a blank field gets the not-available message instead.
        if (CurrentSelectedResult.Has_Datasheet && !string.IsNullOrWhiteSpace(CurrentSelectedResult.Datasheeturl)
          && Uri.TryCreate(CurrentSelectedResult.Datasheeturl, UriKind.Absolute, out Uri datasheetUri)
          && (datasheetUri.Scheme == Uri.UriSchemeHttp || datasheetUri.Scheme == Uri.UriSchemeHttps))
        {
           System.Diagnostics.Process.Start(datasheetUri.AbsoluteUri);
        }
        else
        {
           MessageBox.Show(string.Format(Properties.Resources.DatasheetNotAvailableMessage, "symbol"), Properties.Resources.DownloadMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
      catch
      {
        MessageBox.Show(Properties.Resources.ViewOnSnapEDAErrorMessage, Properties.Resources.ViewOnSnapEDAMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// row is 1-based: row 1 selects Results[0]. An out-of-range row, no current search or an empty
    /// Models list throws and shows the error detail page; a null Models only leaves the image URL
    /// null. The wide layout is applied in every case.
    /// </summary>
    public void SelectRow(int row)
    {
      try
      {
        CurrentSelectedResult = CurrentSearchResult.Results[row - 1];

        DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDetailPage(
          CurrentSelectedResult.Organization_Image_100_20,
          CurrentSelectedResult.Part_Number,
          CurrentSelectedResult.Short_Description,
          SearchType == SearchType.Symbol ? CurrentSelectedResult.Models?[0].Symbol_Medium?.Url : CurrentSelectedResult.Models?[0].Package_Medium?.Url, true);
      }
      catch
      {
        DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDetailPage(null, "Error", "An error occured. Please try again.", null, false);
      }
      finally
      {
        RefreshLayoutForm(FullScreenWidth, LabelOffset);
      }
    }

    /// <summary>
    /// Fetches the seller offers for the selected part on every call, with no cache. index picks
    /// which offer's prices, stock, logo and packaging are shown and which option is preselected;
    /// an index past the offer list throws and shows the error detail page, and index is not used
    /// when there are no offers.
    /// </summary>
    public async void ChangeOffer(int index)
    {
      try
      {
        var priceListsOffers = await RESTfulAPICalls.PriceList(System.Web.HttpUtility.UrlEncode(CurrentSelectedResult.Part_Number));
        var priceLists = string.Empty;
        var priceListsPrices = string.Empty;
        var sellerName = string.Empty;
        if(priceListsOffers.Offers.Count() != 0)
        {
          for (int i = 0; i < priceListsOffers.Offers.Count(); i++)
          {
            sellerName = priceListsOffers.Offers[i].Seller.Name;
            // Seller names longer than 25 characters are cut to their first 25 before HTML
            // encoding.
            if(sellerName.Length>25)
            {
              sellerName = priceListsOffers.Offers[i].Seller.Name.Substring(0, 25);
            }
            // Option values are offer positions, the same numbering as index.
            priceLists += string.Format(@"
        <option value = ""{0}"" {1}>{2}</option>
      ", i, i == index ? "selected" : string.Empty, System.Web.HttpUtility.HtmlEncode(sellerName)) + " ";
          }
          priceLists = string.Format(@"
        <select class=""comboBox"" name=""select"" id=""select"" onchange=""return select_click(event)"">
            {0}
        </select>
      ", priceLists);


          // Each USD entry supplies two cells, its first and second element, both HTML-encoded.
          foreach (var priceObj in priceListsOffers.Offers[index].Prices.USD)
          {
            priceListsPrices += string.Format(@"
                      <tr>
                          <td class=""part"" > {0}</td>
                          <td class=""average-price"" >{1}</td>
                      </tr>
      ", System.Web.HttpUtility.HtmlEncode(priceObj[0]), System.Web.HttpUtility.HtmlEncode(priceObj[1])) + " ";
          }
          // The product button links only to an absolute http or https URL, attribute-encoded; any
          // other value leaves href empty.
          priceListsPrices = string.Format(@"
                    <tbody>
                      {0}
                      <tr>
                          <td></td>
                          <td>
                            <a href=""{1}"" target=""_blank"">
                              <input type = ""button"" class=""url-button"" value=""Product URL"" />
                            </a>
                          </td>
                      </tr>
                  </tbody>
      ", priceListsPrices, Uri.TryCreate(priceListsOffers.Offers[index].Product_url, UriKind.Absolute, out Uri productUri)
        && (productUri.Scheme == Uri.UriSchemeHttp || productUri.Scheme == Uri.UriSchemeHttps) ? System.Web.HttpUtility.HtmlAttributeEncode(productUri.AbsoluteUri) : string.Empty);

          // Blank packaging is shown as Unspecified.
          PriceWebBrowser.DocumentText = SnapEDAPageGenerator.GeneratePriceListPage(
          priceLists,
          priceListsOffers.Offers[index].In_stock_quantity.ToString(),
          priceListsOffers.Offers[index].Logo_url,
          string.IsNullOrWhiteSpace(priceListsOffers.Offers[index].Packaging) ? "Unspecified" : priceListsOffers.Offers[index].Packaging,
          priceListsPrices);

          RefreshLayoutForm(FullScreenWidth, LabelOffset);
        }
        else
        {
          // With no offers, a disabled placeholder selector, dash prices, zero stock and a
          // disabled product button are rendered.
          priceLists = string.Format(@"
        <option value = ""{0}"" {1}>{2}</option>
      ", 0, "selected", "No sellers available") + " ";

          priceLists = string.Format(@"
        <select class=""comboBox"" disabled>
            {0}
        </select>
      ", priceLists);

          priceListsPrices = string.Format(@"
                      <tr>
                          <td class=""part"" > {0}</td>
                          <td class=""average-price"" >{1}</td>
                      </tr>
      ", "-", "-") + " ";
          priceListsPrices = string.Format(@"
                    <tbody>
                      {0}
                      <tr>
                          <td></td>
                          <td>
                            <a href=""{1}"" target=""_blank"">
                              <input type =""button"" class=""url-button-disabled"" value=""Product URL"" style=""pointer-events: none"" disabled/>
                            </a>
                          </td>
                      </tr>
                  </tbody>
      ", priceListsPrices, string.Empty);

          PriceWebBrowser.DocumentText = SnapEDAPageGenerator.GeneratePriceListPage(
            priceLists,
            "0",
            string.Empty,
            "Unspecified",
            priceListsPrices);

          RefreshLayoutForm(FullScreenWidth, LabelOffset);
        }
      }
      catch
      {
        DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDetailPage(null, "Error", "An error occured. Please try again.", null, false);
        RefreshLayoutForm(SearchOnlyScreenWidth + LabelOffset, LabelOffset);
      }
    }

    /// <summary>
    /// A featured part without Models gets them from a page-1 search on its part number, through
    /// the cache, taken from the result whose part number is exactly equal. With no match Models
    /// stays null and the detail page renders without an image.
    /// </summary>
    public async void SelectSponsoredPart()
    {
      try
      {
        if (CurrentSearchResult.Featured.Models == null)
        {
          SearchInformation featuredResult;

          if (PagesCache.ContainsKey((CurrentSearchResult.Featured.Part_Number, 1)))
          {
            featuredResult = PagesCache[(CurrentSearchResult.Featured.Part_Number, 1)];
          }
          else
          {
            featuredResult = await RESTfulAPICalls.PaginatedSearch(System.Web.HttpUtility.UrlEncode(CurrentSearchResult.Featured.Part_Number), 1);

            if (featuredResult.Hits > 0)
            {
              PagesCache.Add((CurrentSearchResult.Featured.Part_Number, 1), featuredResult);
            }
          }

          Result currentResult = featuredResult?.Results?.Where(item => item.Part_Number == CurrentSearchResult.Featured.Part_Number)?.FirstOrDefault();

          if (currentResult != null)
          {
            // Writes into the current search's Featured object, so selecting the sponsored part
            // again skips the lookup.
            CurrentSearchResult.Featured.Models = currentResult.Models;
          }
        }

        CurrentSelectedResult = CurrentSearchResult.Featured;

        DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDetailPage(
          CurrentSelectedResult.Organization_Image_100_20,
          CurrentSelectedResult.Part_Number,
          CurrentSelectedResult.Short_Description,
          SearchType == SearchType.Symbol ? CurrentSelectedResult.Models?[0].Symbol_Medium?.Url : CurrentSelectedResult.Models?[0].Package_Medium?.Url, true);
      }
      catch
      {
        DetailWebBrowser.DocumentText = SnapEDAPageGenerator.GenerateDetailPage(null, "Error", "An error occured. Please try again.", null, false);
      }
      finally
      {
        RefreshLayoutForm(FullScreenWidth, LabelOffset);
      }
    }

    /// <summary>
    /// Valid only with status logged_in and a non-blank token; token age is checked separately by
    /// ValidateTokenExpiration.
    /// </summary>
    public bool IsValidUser(UserInformation user)
    {
      return user != null && user.Status == "logged_in" && !string.IsNullOrWhiteSpace(user.Token);
    }

    /// <summary>
    /// Lookup order: the in-memory user, returned without an expiry check; then the saved file if
    /// valid and unexpired; then the login dialog after clearing any stale login. Returns null when
    /// the dialog yields no valid user.
    /// </summary>
    public UserInformation GetUserInformation()
    {
      UserInformation user = null;

      // Validating user instance
      if (!IsValidUser(this.user))
      {
        // try to load user information from stored serialization file
        user = GetUserInformationFromSerializedFile();

        // Validating user login status, token expiration and showing the modal SnapEDALoginForm
        if (!(IsValidUser(user) && ValidateTokenExpiration(user.Creation_Date)))
        {
          // Even if the serialization file exists, logout and remove the associated serialization file and ask for login again
          LogoutUser();

          user = GetUserInformationFromLoginForm();
        }

        // Stores and shows the user only if valid and unexpired; a null from a cancelled login
        // leaves the form logged out.
        InitializeUser(user);
      }
      else{
        user = this.user;
      }

      return user;
    }

    /// <summary>
    /// Any read or deserialization failure counts as no saved login.
    /// </summary>
    private UserInformation GetUserInformationFromSerializedFile()
    {
      UserInformation user = null;
      try
      {
        SerializationHelper<UserInformation> serializationHelper = new SerializationHelper<UserInformation>();
        user = serializationHelper.Deserialize(Path.GetTempPath(), Properties.Resources.UserInformationSerializationFileName);
      }
      catch
      {
        user = null;
      }
      return user;
    }

    /// <summary>
    /// Only valid users are saved to the temp folder for later sessions; a cancelled dialog, an
    /// invalid result or any exception returns null.
    /// </summary>
    private UserInformation GetUserInformationFromLoginForm()
    {
      UserInformation user = null;
      try
      {
        using (SnapEDALoginForm login = new SnapEDALoginForm())
        {
          login.ShowDialog(this);

          user = login.User;

          if (IsValidUser(user))
          {
            // Serialization of user information
            SerializationHelper<UserInformation> serializationHelper = new SerializationHelper<UserInformation>();
            serializationHelper.Serialize(user, Path.GetTempPath(), Properties.Resources.UserInformationSerializationFileName);
          }
          else
          {
            user = null;
          }
        }
      }
      catch
      {
        user = null;
      }
      return user;
    }

    /// <summary>
    /// The field is cleared before the file is deleted, so a failed delete still logs out the
    /// current session.
    /// </summary>
    private void LogoutUser()
    {
      try
      {
        this.user = null;
        File.Delete(Path.Combine(Path.GetTempPath(), Properties.Resources.UserInformationSerializationFileName));
      }
      catch { 
        //Intentionally empty
      }
    }

    /// <summary>
    /// Elapsed days are rounded up, so any started day counts in full. With the 14-day default, a
    /// token created 13.2 days ago gives 14 and is expired; one created 0.5 days ago gives 1 and is
    /// valid.
    /// </summary>
    private bool ValidateTokenExpiration(DateTime tokenCreationDate)
    {
      if (Math.Ceiling((DateTime.Now - tokenCreationDate).TotalDays) >= TokenExpirationInDays)
      {
        return false;
      }
      return true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls at a 1918-pixel client width; Load then narrows the window and shifts
    /// the labels.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SnapEDASearchForm));
      MainWebBrowser = new WebBrowser();
      DetailWebBrowser = new WebBrowser();
      LoginLinkLabel = new LinkLabel();
      UserNameLabel = new Label();
      PriceWebBrowser = new WebBrowser();
      SuspendLayout();

      MainWebBrowser.Location = new Point(21, 66);
      MainWebBrowser.Margin = new Padding(4);
      MainWebBrowser.MinimumSize = new Size(27, 25);
      MainWebBrowser.Name = "MainWebBrowser";
      MainWebBrowser.ScrollBarsEnabled = false;
      MainWebBrowser.Size = new Size(1136, 780);
      MainWebBrowser.TabIndex = 0;

      DetailWebBrowser.Location = new Point(1179, 66);
      DetailWebBrowser.Margin = new Padding(4);
      DetailWebBrowser.MinimumSize = new Size(27, 25);
      DetailWebBrowser.Name = "DetailWebBrowser";
      DetailWebBrowser.Size = new Size(355, 780);
      DetailWebBrowser.TabIndex = 1;

      LoginLinkLabel.AutoSize = true;
      LoginLinkLabel.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
      LoginLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
      LoginLinkLabel.LinkColor = Color.FromArgb(48, 78, 112);
      LoginLinkLabel.Location = new Point(1837, 22);
      LoginLinkLabel.Margin = new Padding(4, 0, 4, 0);
      LoginLinkLabel.MinimumSize = new Size(60, 18);
      LoginLinkLabel.Name = "LoginLinkLabel";
      LoginLinkLabel.Size = new Size(60, 18);
      LoginLinkLabel.TabIndex = 2;
      LoginLinkLabel.TabStop = true;
      LoginLinkLabel.Text = LogInText;
      LoginLinkLabel.TextAlign = ContentAlignment.MiddleRight;
      LoginLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(LoginLinkLabel_LinkClicked);

      UserNameLabel.AutoSize = true;
      UserNameLabel.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
      UserNameLabel.ForeColor = Color.FromArgb(196, 196, 196);
      UserNameLabel.Location = new Point(1179, 23);
      UserNameLabel.Margin = new Padding(4, 0, 4, 0);
      UserNameLabel.MinimumSize = new Size(293, 0);
      UserNameLabel.Name = "UserNameLabel";
      UserNameLabel.Size = new Size(293, 16);
      UserNameLabel.TabIndex = 3;
      UserNameLabel.TextAlign = ContentAlignment.MiddleRight;

      PriceWebBrowser.Location = new Point(1552, 66);
      PriceWebBrowser.Margin = new Padding(4);
      PriceWebBrowser.MinimumSize = new Size(27, 25);
      PriceWebBrowser.Name = "PriceWebBrowser";
      PriceWebBrowser.Size = new Size(355, 780);
      PriceWebBrowser.TabIndex = 4;

      AutoScaleDimensions = new SizeF(8f, 16f);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.FromArgb(250, 250, 250);
      ClientSize = new Size(1918, 866);
      Controls.Add(PriceWebBrowser);
      Controls.Add(UserNameLabel);
      Controls.Add(LoginLinkLabel);
      Controls.Add(DetailWebBrowser);
      Controls.Add(MainWebBrowser);
      FormBorderStyle = FormBorderStyle.FixedSingle;
      Icon = (Icon)resources.GetObject("$this.Icon");
      Margin = new Padding(4);
      MaximizeBox = false;
      Name = "SnapEDASearchForm";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "SnapEDA Search";
      Load += new EventHandler(SnapEDASearchForm_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
