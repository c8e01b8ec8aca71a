using System.Globalization;
using System.Resources;

namespace SnapEDASearch.Properties
{
  /// <summary>
  /// The typed class of Resources.resx: one property a string resource.
  /// </summary>
  internal class Resources
  {
    private static ResourceManager resourceMan;

    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("SnapEDASearch.Properties.Resources", typeof(Resources).Assembly);
        }
        return resourceMan;
      }
    }

    internal static CultureInfo Culture { get; set; }

    internal static string SnapEDABaseUriKey => ResourceManager.GetString("SnapEDABaseUriKey", Culture);
    internal static string SnapEDATokenExpirationInDaysKey => ResourceManager.GetString("SnapEDATokenExpirationInDaysKey", Culture);
    internal static string UserInformationSerializationFileName => ResourceManager.GetString("UserInformationSerializationFileName", Culture);
    internal static string EagleFormat => ResourceManager.GetString("EagleFormat", Culture);
    internal static string Plugin => ResourceManager.GetString("Plugin", Culture);
    internal static string Ref => ResourceManager.GetString("Ref", Culture);
    internal static string EagleFilePattern => ResourceManager.GetString("EagleFilePattern", Culture);
    internal static string DownloadPartNotAvailableMessage => ResourceManager.GetString("DownloadPartNotAvailableMessage", Culture);
    internal static string DatasheetNotAvailableMessage => ResourceManager.GetString("DatasheetNotAvailableMessage", Culture);
    internal static string DownloadMessageTitle => ResourceManager.GetString("DownloadMessageTitle", Culture);
    internal static string DownloadNextStepMessage => ResourceManager.GetString("DownloadNextStepMessage", Culture);
    internal static string DownloadFileNotAvailableMessage => ResourceManager.GetString("DownloadFileNotAvailableMessage", Culture);
    internal static string DownloadLoginRequiredMessage => ResourceManager.GetString("DownloadLoginRequiredMessage", Culture);
    internal static string DownloadImporterNotSpecifiedMessage => ResourceManager.GetString("DownloadImporterNotSpecifiedMessage", Culture);
    internal static string DownloadErrorMessage => ResourceManager.GetString("DownloadErrorMessage", Culture);
    internal static string ViewOnSnapEDAErrorMessage => ResourceManager.GetString("ViewOnSnapEDAErrorMessage", Culture);
    internal static string ViewOnSnapEDAMessageTitle => ResourceManager.GetString("ViewOnSnapEDAMessageTitle", Culture);
  }
}
