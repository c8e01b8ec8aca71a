using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SnapEDAAPI.Model;
using SnapEDASearch.Properties;

namespace SnapEDAAPI
{
  /// <summary>
  /// The calls to the SnapEDA web service, whose base URI is an appSettings value. Answers are JSON.
  /// </summary>
  public static class RESTfulAPICalls
  {
    private static readonly HttpClient httpClient = new HttpClient();

    private static string BaseUri => ConfigurationManager.AppSettings[Resources.SnapEDABaseUriKey];

    /// <summary>
    /// query comes URL-encoded.
    /// </summary>
    public static Task<SearchInformation> PaginatedSearch(string query, int page)
    {
      return Read<SearchInformation>(httpClient.GetAsync(BaseUri + "/api/v1/search?q=" + query + "&page=" + page), true);
    }

    /// <summary>
    /// partNumber comes URL-encoded.
    /// </summary>
    public static Task<PriceListInformation> PriceList(string partNumber)
    {
      return Read<PriceListInformation>(httpClient.GetAsync(BaseUri + "/api/v1/offers?part_number=" + partNumber), true);
    }

    public static Task<DownloadInformation> Download(string partNumber, string manufacturer, string token, string format, string type, string query, string plugin, string @ref)
    {
      return Read<DownloadInformation>(httpClient.PostAsync(BaseUri + "/api/v1/download", new FormUrlEncodedContent(new Dictionary<string, string>
      {
        ["part_number"] = partNumber, ["manufacturer"] = manufacturer, ["token"] = token, ["format"] = format,
        ["type"] = type, ["q"] = query, ["plugin"] = plugin, ["ref"] = @ref
      })), true);
    }

    /// <summary>
    /// A refused sign-in is answered too: its Status is not "logged_in" and its Message says why.
    /// </summary>
    public static Task<UserInformation> Login(string username, string password)
    {
      return Read<UserInformation>(httpClient.PostAsync(BaseUri + "/api/v1/login", new FormUrlEncodedContent(new Dictionary<string, string>
      {
        ["username"] = username, ["password"] = password
      })), false);
    }

    private static async Task<T> Read<T>(Task<HttpResponseMessage> request, bool ensureSuccess)
    {
      using (HttpResponseMessage response = await request)
      {
        if (ensureSuccess)
        {
          response.EnsureSuccessStatusCode();
        }
        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
      }
    }
  }
}
