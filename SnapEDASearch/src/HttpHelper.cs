/*
 * Downloads a file over HTTP into a given folder and returns the saved path, or null when the
 * response is unsuccessful or anything throws. Every call shares one static HttpClient set up once
 * in the static constructor.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SnapEDASearch
{
    public class HttpHelper
    {
        /// <summary>
        /// HttpClient lifecycle management is best done through a single, static HttpClient instance
        /// </summary>
        private static readonly HttpClient httpClient;

        /// <summary>
        /// Static constructor for variable initialization
        /// </summary>
        static HttpHelper()
        {
            httpClient = new HttpClient();
            // Each request from the shared client sends an Accept header of application/json only,
            // set once before any download runs.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
        /// <summary>
        /// function to download file from url
        /// </summary>
        public static async Task<string> DownloadFile(string fileUrl, string folder)
        {
            string filePath = null;

            try
            {
                var uri = new System.UriBuilder(fileUrl);
                var response = await httpClient.GetAsync(uri.ToString());

                if (response.IsSuccessStatusCode)
                {
                    // The local file name is the last segment of the URI path, so a path of
                    // /lib/part.zip is saved as part.zip; FileMode.Create overwrites any existing
                    // file of that name.
                    filePath = Path.Combine(folder, Path.GetFileName(uri.Path));
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await response.Content.CopyToAsync(fileStream);
                    }
                }
            }
            catch
            {
                filePath = null;
            }

            return filePath;
        }
    }
}
