/*
 * Drives a SnapEDASearchForm through FormHost. Each test builds a form on the host's thread, calls
 * its public methods as the page's links would, and pumps messages until control texts or private
 * fields change. Private state such as CurrentSearchResult, PagesCache and user is read by
 * reflection. Modal dialogs are answered by a timer. Run deletes the saved sign-in file after each
 * form, so a sign-in saved in one test does not reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EagleImporter;
using SnapEDAAPI.Model;
using SnapEDASearch;
using SnapEDASearch.Properties;
using Xunit;
using static Tests.FormHost;

namespace Tests
{
  public class SnapEDASearchFormTests
  {
    private static void SaveSignIn(DateTime creationDate)
    {
      var user = new UserInformation { Username = "demo", Status = "logged_in", Token = "token", Creation_Date = creationDate };
      // The file goes to the same temporary folder and file name that SavedSignIn points at; only
      // the creation date differs between tests.
      Assert.True(new SerializationHelper<UserInformation>().Serialize(user, Path.GetTempPath(), Resources.UserInformationSerializationFileName));
    }

    private static SearchInformation Search(SnapEDASearchForm form, string query, string page)
    {
      // The helper keeps the old result and pumps until the field holds a different instance. A
      // search that leaves the same instance in place would time out after 20 seconds.
      SearchInformation before = Field<SearchInformation>(form, "CurrentSearchResult");
      form.Search(query, page);
      Until(() => Field<SearchInformation>(form, "CurrentSearchResult") != before);
      return Field<SearchInformation>(form, "CurrentSearchResult");
    }

    private static void ClickLoginLink(Form form)
    {
      var link = (LinkLabel)form.Controls.Find("LoginLinkLabel", true).Single();
      // Calls the protected OnLinkClicked with the first link, which raises LinkClicked as a click
      // would.
      typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
    }

    /// <summary>
    /// Signs in through the dialog that the Log In link opens; gives the dialog's message.
    /// </summary>
    private static string SignIn(SnapEDASearchForm form, string password)
    {
      // null means the dialog has not been filled yet. The empty string marks that Log In was
      // clicked, so later ticks only wait for a message. If the dialog closes without one, the
      // empty string is returned.
      string message = null;
      using (OnDialog(dialog =>
      {
        if (dialog is SnapEDALoginForm && message == null)
        {
          dialog.Controls.Find("UserNameTextBox", true).Single().Text = "demo";
          dialog.Controls.Find("PasswordTextBox", true).Single().Text = password;
          message = string.Empty;
          ((Button)dialog.Controls.Find("LoginButton", true).Single()).PerformClick();
        }
        else if (dialog is SnapEDALoginForm && ControlText(dialog, "MessageLabel") != string.Empty)
        {
          message = ControlText(dialog, "MessageLabel");
          dialog.Close();
        }
      }))
      {
        // The timer is disposed only when this call returns, so it keeps answering for as long as
        // the click's handling runs.
        ClickLoginLink(form);
      }
      return message;
    }

    [Fact]
    public void StartRestoresASavedSignIn()
    {
      // A sign-in one day old is restored; the one in AnExpiredSignInIsNotRestored is fourteen
      // days old.
      SaveSignIn(DateTime.Now.AddDays(-1));
      Run(form =>
      {
        Assert.Equal("demo", ControlText(form, "UserNameLabel"));
        Assert.Equal("Logout", ControlText(form, "LoginLinkLabel"));
      });
    }

    [Fact]
    public void SignInAndOut()
    {
      Run(form =>
      {
        Assert.Equal(string.Empty, SignIn(form, "demo1234"));
        Assert.Equal("demo", ControlText(form, "UserNameLabel"));
        Assert.Equal("Logout", ControlText(form, "LoginLinkLabel"));
        Assert.True(File.Exists(SavedSignIn));

        // Once it reads Logout, the same link signs out, and that also removes the saved file.
        ClickLoginLink(form);
        Assert.Equal(string.Empty, ControlText(form, "UserNameLabel"));
        Assert.Equal("Log In", ControlText(form, "LoginLinkLabel"));
        Assert.False(File.Exists(SavedSignIn));
      });
    }

    [Fact]
    public void SearchShowsPagedResults()
    {
      Run(form =>
      {
        SearchInformation first = Search(form, "RESISTOR", "1");
        // Eleven hits with ten on the first page leave one result for page two.
        Assert.Equal(11, first.Hits);
        Assert.Equal(10, first.Results.Count);
        Assert.Equal("NE555DR", first.Featured.Part_Number);

        SearchInformation second = Search(form, "RESISTOR", "next");
        Assert.Equal("CRCW06031K00FKEA", second.Results.Single().Part_Number);
        Assert.Equal(2, Field<int>(form, "CurrentPage"));
        // The cache is keyed by query and page number; "next" from page 1 is stored as page 2.
        Assert.Equal(new[] { ("RESISTOR", 1), ("RESISTOR", 2) }, Field<Dictionary<(string, int), SearchInformation>>(form, "PagesCache").Keys);

        Assert.Equal(0, Search(form, "no such part", "1").Hits);
        // A search with no hits adds no entry, so the count stays at two.
        Assert.Equal(2, Field<Dictionary<(string, int), SearchInformation>>(form, "PagesCache").Count);
      });
    }

    [Fact]
    public void SelectRowShowsThePartAndWidensTheWindow()
    {
      Run(form =>
      {
        SearchInformation result = Search(form, "Texas", "1");
        // Rows are numbered from 1: row 2 selects the result at index 1.
        form.SelectRow(2);
        Assert.Same(result.Results[1], Field<Result>(form, "CurrentSelectedResult"));
        Assert.Equal(1460, form.Width);
      });
    }

    [Fact]
    public void ChangeOfferTakesTheChosenOfferOrNoSellers()
    {
      Run(form =>
      {
        // A part with two sellers shows the second; one with a single seller has no second, which
        // gives the error page in a narrower window; a part without offers shows no sellers.
        foreach ((string part, int offer, int width) in new[] { ("RC0603FR-0710KL", 1, 1460), ("NE555DR", 1, 1182), ("LM358DR", 1, 1460) })
        {
          Search(form, part, "1");
          form.SelectRow(1);
          form.Width = 900;
          form.ChangeOffer(offer);
          // Shrinking the window to 900 first gives Until a change to wait for, because every case
          // ends wider.
          Until(() => form.Width != 900);
          Assert.Equal(width, form.Width);
        }
      });
    }

    [Fact]
    public void SponsoredPartGetsItsModels()
    {
      Run(form =>
      {
        Result featured = Search(form, "resistor", "1").Featured;
        // The search gives no models for the featured part; selecting it loads them and caches a
        // search for its part number.
        Assert.Null(featured.Models);

        form.SelectSponsoredPart();
        Until(() => Field<Result>(form, "CurrentSelectedResult") == featured);
        Assert.EndsWith("/NE555DR-symbol.png", featured.Models[0].Symbol_Medium.Url);
        Assert.Contains(("NE555DR", 1), Field<Dictionary<(string, int), SearchInformation>>(form, "PagesCache").Keys);
      });
    }

    [Fact]
    public void DatasheetIsNotAvailableWithoutAnHttpUrl()
    {
      Run(form =>
      {
        Search(form, "LM358DR", "1");
        form.SelectRow(1);
        string message = null;
        using (OnDialog(dialog => message = MessageBoxText(dialog, DialogResult.OK)))
        {
          form.SeeDatasheetPDF();
        }
        // A form made with the default constructor puts "symbol" into the message.
        Assert.Equal(string.Format(Resources.DatasheetNotAvailableMessage, "symbol"), message);
      });
    }

    [Fact]
    public void DownloadImportsThePartsEagleFiles()
    {
      Run(form =>
      {
        SignIn(form, "demo1234");
        Search(form, "NE555DR", "1");
        form.SelectRow(1);
        var messages = new List<string>();
        // The first box, the import summary, is answered OK, and the second with No.
        using (OnDialog(dialog => messages.Add(MessageBoxText(dialog, messages.Count == 0 ? DialogResult.OK : DialogResult.No))))
        {
          form.Download();
          Until(() => messages.Count == 2);
        }

        Assert.Equal(new[] { ("NE555DR", "Schematic", false), ("NE555DR", "PCB", false) }, form.ImportedElements);
        Assert.Equal(new[] { "NE555DR (Schematic): imported" + Environment.NewLine + "NE555DR (PCB): imported", Resources.DownloadNextStepMessage }, messages);
      }, () => new SnapEDASearchForm(SearchType.Symbol, new EagleXMLFileImporter()));
    }

    [Fact]
    public void DownloadOfAPartWithoutTheModelStopsBeforeAnyRequest()
    {
      // Signed out: anything past the check would ask for a sign-in.
      foreach ((SearchType searchType, string part, string model) in new[] { (SearchType.Symbol, "61300211121", "symbol"), (SearchType.Footprint, "LM358DR", "footprint") })
      {
        // Each case gets a new form built with its own search type, and the message names the
        // model that this type needs.
        Run(form =>
        {
          Search(form, part, "1");
          form.SelectRow(1);
          var messages = new List<string>();
          using (OnDialog(dialog => messages.Add(MessageBoxText(dialog, DialogResult.OK))))
          {
            form.Download();
          }
          Assert.Equal(new[] { string.Format(Resources.DownloadPartNotAvailableMessage, model) }, messages);
        }, () => new SnapEDASearchForm(searchType, new EagleXMLFileImporter()));
      }
    }

    [Fact]
    public void CalculatePageTakesWordsAndNumbers()
    {
      // Next and previous step from the current page, and previous stops at 1. A number is taken
      // as given, and "0" or an unknown word gives page 1.
      Assert.Equal(4, SnapEDAPageGenerator.CalculatePage("next", 3));
      Assert.Equal(2, SnapEDAPageGenerator.CalculatePage("previous", 3));
      Assert.Equal(1, SnapEDAPageGenerator.CalculatePage("previous", 1));
      Assert.Equal(7, SnapEDAPageGenerator.CalculatePage("7", 3));
      Assert.Equal(1, SnapEDAPageGenerator.CalculatePage("0", 3));
      Assert.Equal(1, SnapEDAPageGenerator.CalculatePage("last", 3));
    }

    [Fact]
    public void SearchPageLinksCallTheFormsMethods()
    {
      var results = new List<Result> { new Result { Part_Number = "A" }, new Result { Part_Number = "B" } };
      string table = SnapEDAPageGenerator.GenerateSearchPageTable(new SearchInformation { Hits = 12, Results = results, Featured = results[0] }, "it's", 2);

      Assert.Contains("window.external.SelectRow(2)", table);
      Assert.Contains("window.external.SelectSponsoredPart()", table);
      Assert.Contains("window.external.Search(&#39;it\\u0027s&#39;, &#39;previous&#39;)", table);
      Assert.DoesNotContain("next", table);
      // An empty SearchInformation gives the no-result row.
      Assert.Contains("class=\"no-result\"", SnapEDAPageGenerator.GenerateSearchPageTable(new SearchInformation(), "x", 1));
    }

    [Fact]
    public void ASecondSearchOfAPageTakesItFromTheCache()
    {
      Run(form =>
      {
        Search(form, "resistor", "1");
        var cached = new SearchInformation { Hits = 1, Results = new List<Result>() };
        // Swapping in a new object lets Search see a change, and getting that same object back
        // shows that a cached page is used before any request.
        Field<Dictionary<(string, int), SearchInformation>>(form, "PagesCache")[("resistor", 1)] = cached;

        Assert.Same(cached, Search(form, "resistor", "1"));
      });
    }

    [Fact]
    public void AnExpiredSignInIsNotRestored()
    {
      SaveSignIn(DateTime.Now.AddDays(-14));
      Run(form => Assert.Equal("Log In", ControlText(form, "LoginLinkLabel")));
    }

    [Fact]
    public void ARefusedSignInLeavesTheLinkAtLogIn()
    {
      Run(form =>
      {
        // The refused password puts text in the dialog's message label, and SignIn returns that
        // text after closing the dialog.
        Assert.Equal("The user name or password is not right.", SignIn(form, "wrong"));
        Assert.Equal("Log In", ControlText(form, "LoginLinkLabel"));
        Assert.Null(Field<UserInformation>(form, "user"));
      });
    }
  }
}
