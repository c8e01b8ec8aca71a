/*
 * Tries each deviceset of an Eagle library twice through EagleFileImporter, once in symbol mode
 * and once in pad mode, and records for each pass whether the parser accepted it. ImportedElements
 * is rebuilt on every ProcessEagleXMLFile call, two entries per deviceset in document order, and
 * the message methods turn any such list into a report line per entry or into the name of the last
 * supported one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Eagle;

namespace EagleImporter
{
    /// <summary>
    /// Imports the devicesets of an Eagle library file through EagleFileImporter: one entry for the
    /// schematic (symbol mode) and one for the board (pad mode) per deviceset.
    /// </summary>
    public class EagleXMLFileImporter : IEagleXMLFileImporter
    {
        private const string Schematic = "Schematic";
        private const string Pcb = "PCB";

        public List<(string Name, string SchematicOrPcb, bool notSupported)> ImportedElements { get; set; } = new List<(string Name, string SchematicOrPcb, bool notSupported)>();

        public bool HasNotSupportedItems => ImportedElements.Any(element => element.notSupported);

        public void ProcessEagleXMLFile(string xmlFile)
        {
            ImportedElements = new List<(string Name, string SchematicOrPcb, bool notSupported)>();

            foreach (var deviceset in XDocument.Load(xmlFile).Descendants(EagleFileImporter.Deviceset))
            {
                var name = (string)deviceset.Attribute(EagleFileImporter.AttributeName);
                ImportedElements.Add((name, Schematic, !Process(deviceset, true)));
                ImportedElements.Add((name, Pcb, !Process(deviceset, false)));
            }
        }

        /// <summary>
        /// False when the parser throws on the deviceset, as its comments say it does.
        /// </summary>
        private static bool Process(XElement deviceset, bool processingSymbol)
        {
            try
            {
                // The list the parser fills is thrown away; only whether it throws matters.
                EagleFileImporter.ProcessDevicesetFromEagleXMLFile(new List<Deviceset>(), new[] { deviceset }, processingSymbol);
                return true;
            }
            catch (Exception exception) when (exception is NullReferenceException || exception is InvalidCastException || exception is ArgumentException)
            {
                // Only these three exception types mark a pass as not supported; any other
                // propagates out of ProcessEagleXMLFile.
                return false;
            }
        }

        public string GenerateImportedElementsMessage(List<(string ElementName, string SchematicOrPcb, bool notSupported)> list)
        {
            return string.Join(Environment.NewLine, list.Select(element =>
                $"{element.ElementName} ({element.SchematicOrPcb}): {(element.notSupported ? "not supported" : "imported")}"));
        }

        public string GetLastImportedElement(List<(string ElementName, string SchematicOrPcb, bool notSupported)> list)
        {
            // With no supported entry, or an empty list, LastOrDefault gives the default tuple,
            // whose null name becomes an empty string.
            return list.LastOrDefault(element => !element.notSupported).ElementName ?? string.Empty;
        }
    }
}
