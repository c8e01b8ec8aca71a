/*
 * Checks that the EAGLE importer handles each deviceset of a library file twice, once for the
 * schematic and once for the board, and how it reports what it did. The file is written to a
 * temporary path and deleted right after processing, so every later assertion reads only state
 * that the importer kept.
 */
using System;
using System.IO;
using EagleImporter;
using Xunit;

namespace Tests
{
    public class EagleXMLFileImporterTests
    {
        [Fact]
        public void ImportsEachDevicesetForSchematicAndBoard()
        {
            // BAD has a connect without pad, which the parser throws on in pad mode only.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<eagle><drawing><library><devicesets>" +
                "<deviceset name=\"GOOD\"><devices><device name=\"\"><connects><connect gate=\"G\" pin=\"1\" pad=\"1\"/></connects></device></devices></deviceset>" +
                "<deviceset name=\"BAD\"><devices><device name=\"\"><connects><connect gate=\"G\" pin=\"1\"/></connects></device></devices></deviceset>" +
                "</devicesets></library></drawing></eagle>");
            IEagleXMLFileImporter importer = new EagleXMLFileImporter();

            importer.ProcessEagleXMLFile(file);
            File.Delete(file);

            // Each tuple holds the deviceset name, the side and a not-supported flag.
            Assert.Equal(new[] { ("GOOD", "Schematic", false), ("GOOD", "PCB", false), ("BAD", "Schematic", false), ("BAD", "PCB", true) }, importer.ImportedElements);
            Assert.True(importer.HasNotSupportedItems);
            Assert.Equal(string.Join(Environment.NewLine, "GOOD (Schematic): imported", "GOOD (PCB): imported", "BAD (Schematic): imported", "BAD (PCB): not supported"),
                importer.GenerateImportedElementsMessage(importer.ImportedElements));
            Assert.Equal("BAD", importer.GetLastImportedElement(importer.ImportedElements));
            // Entries flagged not supported are skipped. The full list ends with BAD's PCB entry,
            // yet it gives BAD from its Schematic entry, while a list holding only that PCB entry
            // gives an empty string.
            Assert.Equal(string.Empty, importer.GetLastImportedElement(importer.ImportedElements.GetRange(3, 1)));
        }
    }
}
