// Stand-in for the SnapEDA web service, which can't be had here: an HttpListener on the base URI
// that SnapEDASearch's App.config names, answering every call that RESTfulAPICalls makes from
// data.json and the Eagle libraries in lbr/ beside it. Search, price offers and downloads work on
// that data; sign-in accepts only the user and password pairs of data.json, and downloads only
// for a token that this server issued.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SnapEDAServer
{
  public class Server
  {
    private const int ResultsPerPage = 10;

    private readonly HttpListener listener = new HttpListener();
    private readonly HashSet<string> tokens = new HashSet<string>();
    private readonly string baseUri;
    private readonly string folder;
    private readonly JObject data;

    public Server(string baseUri, string folder)
    {
      this.baseUri = baseUri.TrimEnd('/');
      this.folder = folder;
      data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "data.json")));
      listener.Prefixes.Add(this.baseUri + "/");
    }

    public static void Main()
    {
      var server = new Server(ConfigurationManager.AppSettings["SnapEDABaseUri"], AppDomain.CurrentDomain.BaseDirectory);
      server.Start();
      Console.WriteLine("SnapEDA stand-in listening at " + server.baseUri);
      Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Requests are answered one at a time, on one thread.
    /// </summary>
    public void Start()
    {
      listener.Start();
      new Thread(() =>
      {
        while (listener.IsListening)
        {
          Answer(listener.GetContext());
        }
      }) { IsBackground = true }.Start();
    }

    private void Answer(HttpListenerContext context)
    {
      HttpListenerRequest request = context.Request;
      NameValueCollection form = HttpUtility.ParseQueryString(request.HttpMethod == "POST" ? new StreamReader(request.InputStream).ReadToEnd() : request.Url.Query);
      string path = request.Url.AbsolutePath;
      int status = 200;
      object answer;
      byte[] body = null;
      try
      {
        switch (path)
        {
          case "/api/v1/search":
            answer = Search(form["q"] ?? string.Empty, int.Parse(form["page"] ?? "1"));
            break;
          case "/api/v1/offers":
            answer = new { offers = data["offers"][form["part_number"] ?? string.Empty] ?? new JArray() };
            break;
          case "/api/v1/login":
            answer = Login(form["username"], form["password"], ref status);
            break;
          case "/api/v1/download":
            answer = Download(form["part_number"], form["token"], ref status);
            break;
          default:
            body = path.StartsWith("/files/") ? Zip(Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(path))) : null;
            status = body == null ? 404 : 200;
            answer = new { message = "Not found." };
            break;
        }
      }
      catch (Exception exception)
      {
        status = 500;
        answer = new { message = exception.Message };
      }

      context.Response.StatusCode = status;
      context.Response.ContentType = body == null ? "application/json" : "application/zip";
      body = body ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
      context.Response.OutputStream.Write(body, 0, body.Length);
      context.Response.Close();
    }

    /// <summary>
    /// A part as a search answers it: its links and images on this server.
    /// </summary>
    private JObject Result(JObject part)
    {
      var result = (JObject)part.DeepClone();
      string partNumber = Uri.EscapeDataString((string)part["part_number"]);
      result["_links"] = new JObject { ["self"] = new JObject { ["href"] = "/parts/" + partNumber } };
      result["organization_image_100_20"] = baseUri + "/images/" + Uri.EscapeDataString((string)part["manufacturer"]) + ".png";
      result["models"] = new JArray(new JObject
      {
        ["symbol_medium"] = (bool)part["has_symbol"] ? new JObject { ["url"] = baseUri + "/images/" + partNumber + "-symbol.png" } : null,
        ["package_medium"] = (bool)part["has_footprint"] ? new JObject { ["url"] = baseUri + "/images/" + partNumber + "-package.png" } : null
      });
      return result;
    }

    /// <summary>
    /// Parts whose number, manufacturer or description holds the query, in any case; the featured
    /// part comes without its models.
    /// </summary>
    private object Search(string query, int page)
    {
      List<JObject> hits = data["parts"].Cast<JObject>().Where(part => new[] { "part_number", "manufacturer", "short_description" }
        .Any(field => ((string)part[field]).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
      JObject featured = Result(data["parts"].Cast<JObject>().First(part => (string)part["part_number"] == (string)data["featured"]));
      featured.Remove("models");
      return new { hits = hits.Count, results = hits.Skip((page - 1) * ResultsPerPage).Take(ResultsPerPage).Select(Result), featured };
    }

    private object Login(string username, string password, ref int status)
    {
      if (!data["users"].Any(user => (string)user["username"] == username && (string)user["password"] == password))
      {
        status = 401;
        return new { status = "invalid", message = "The user name or password is not right." };
      }
      string token = Guid.NewGuid().ToString("N");
      tokens.Add(token);
      return new { username, status = "logged_in", token, creation_date = DateTime.Now };
    }

    private object Download(string partNumber, string token, ref int status)
    {
      if (token == null || !tokens.Contains(token))
      {
        status = 401;
        return new { message = "Log in to download parts." };
      }
      if (!File.Exists(Library(partNumber)))
      {
        status = 404;
        return new { message = "This part has no Eagle library." };
      }
      return new { url = baseUri + "/files/" + Uri.EscapeDataString(partNumber) + ".zip" };
    }

    private string Library(string partNumber)
    {
      return Path.Combine(folder, "lbr", partNumber + ".lbr");
    }

    /// <summary>
    /// A zip that holds the part's Eagle library, or null when it has none.
    /// </summary>
    private byte[] Zip(string partNumber)
    {
      if (!File.Exists(Library(partNumber)))
      {
        return null;
      }
      using (var stream = new MemoryStream())
      {
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
          zip.CreateEntryFromFile(Library(partNumber), partNumber + ".lbr");
        }
        return stream.ToArray();
      }
    }
  }
}
