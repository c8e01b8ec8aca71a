namespace SnapEDAAPI.Model
{
  /// <summary>
  /// The answer to a download: where the part's zip can be fetched.
  /// </summary>
  public class DownloadInformation
  {
    public string Url { get; set; }
  }
}
