/*
 * Contract for an importer that reads an XML file by path and keeps a list of imported elements,
 * each tagged schematic or PCB and flagged when not supported, plus helpers that turn such a list
 * into text.
 */
using System.Collections.Generic;

namespace EagleImporter
{
    public interface IEagleXMLFileImporter
    {
        List<(string Name, string SchematicOrPcb, bool notSupported)> ImportedElements { get; set; }

        bool HasNotSupportedItems { get; }

        void ProcessEagleXMLFile(string xmlFile);

        string GenerateImportedElementsMessage(List<(string ElementName, string SchematicOrPcb, bool notSupported)> list);

        string GetLastImportedElement(List<(string ElementName, string SchematicOrPcb, bool notSupported)> list);
    }
}
