/*
 * Starts the single-threaded UI and runs the search form with an Eagle XML importer attached.
 */
using System;
using System.Windows.Forms;

namespace SnapEDASearch
{
  internal static class Program
  {
    [STAThread]
    static void Main(string[] args)
    {
      // Any first argument other than "footprint", in any letter case, or no argument at all,
      // gives symbol mode.
      SearchType searchType = args.Length > 0 && args[0].Equals("footprint", StringComparison.OrdinalIgnoreCase) ? SearchType.Footprint : SearchType.Symbol;

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new SnapEDASearchForm(searchType, new EagleImporter.EagleXMLFileImporter()));
    }
  }
}
