/*
 * Feeds one dual op-amp deviceset to EagleFileImporter.ProcessDevicesetFromEagleXMLFile in both
 * modes and checks the model it builds: name, prefix, description, gates, the device's connects
 * and its technology attributes. It also checks how connects are keyed and numbered in each mode
 * and which inputs make the parser throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Eagle;
using Xunit;

namespace Tests
{
    public class EagleTests
    {
        /// <summary>
        /// Its third connect names two pads, "4 8", which is what tells the two modes apart.
        /// </summary>
        private const string DevicesetXml =
            "<deviceset name=\"OPAMP\" prefix=\"U\">" +
            "<description>Dual op amp</description>" +
            "<gates><gate name=\"A\" symbol=\"OPAMP\" x=\"0\" y=\"5.08\"/><gate name=\"B\" symbol=\"OPAMP\" x=\"0\" y=\"-5.08\"/></gates>" +
            "<devices><device name=\"D\" package=\"SO8\">" +
            "<connects><connect gate=\"A\" pin=\"OUT\" pad=\"1\"/><connect gate=\"B\" pin=\"OUT\" pad=\"7\"/><connect gate=\"A\" pin=\"V+\" pad=\"4 8\"/></connects>" +
            "<technologies><technology name=\"\"><attribute name=\"MPN\" value=\"LM358\"/><attribute name=\"MF\" value=\"TI\"/></technology></technologies>" +
            "</device></devices></deviceset>";

        private static List<Deviceset> Parse(string xml, bool processingSymbol)
        {
            var devicesets = new List<Deviceset>();
            EagleFileImporter.ProcessDevicesetFromEagleXMLFile(devicesets, new[] { XElement.Parse(xml) }, processingSymbol);
            return devicesets;
        }

        [Fact]
        public void SymbolModeBuildsTheDevicesetModel()
        {
            var deviceset = Parse(DevicesetXml, true).Single();

            Assert.Equal(("OPAMP", "U", "Dual op amp"), (deviceset.Name, deviceset.Prefix, deviceset.Description));
            // A spice element after the devices leaves the description as it was.
            Assert.Equal("Dual op amp", Parse(DevicesetXml.Replace("</devices>", "</devices><spice><model name=\"LM358\">XU1 1 2 3 LM358</model></spice>"), true).Single().Description);
            Assert.Equal(new[] { ("A", "OPAMP", 0.0, 5.08), ("B", "OPAMP", 0.0, -5.08) }, deviceset.Gates.Select(g => (g.Name, g.Symbol, g.X, g.Y)));
            var device = deviceset.Devices.Single();
            Assert.Equal(("D", "SO8"), (device.Name, device.Package));
            // In symbol mode connects are keyed by (gate, pin), keep the pad string whole, and are
            // numbered 1 to 3 in document order.
            Assert.Equal(new[] { ("A", "OUT", "1", (short)1), ("B", "OUT", "7", (short)2), ("A", "V+", "4 8", (short)3) },
                new[] { ("A", "OUT"), ("B", "OUT"), ("A", "V+") }.Select(k => device.Connects[k]).Select(c => (c.Gate, c.Pin, c.Pad, c.Number)));
            var technology = device.Technologies.Single();
            Assert.Equal(new[] { ("MPN", "LM358"), ("MF", "TI") }, technology.Attributes.Select(a => (a.Name, a.Value)));
        }

        /// <summary>
        /// The two throwing inputs raise ArgumentException and NullReferenceException, both of them
        /// types that EagleXMLFileImporter counts as not supported.
        /// </summary>
        [Fact]
        public void ConnectRules()
        {
            // Pad mode: one entry per pad, keyed and named by the pad, numbered on.
            var connects = Parse(DevicesetXml, false).Single().Devices.Single().Connects;
            // Three connects give four entries here, since "4 8" splits into pads 4 and 8, both
            // pin V+, numbered 3 and 4.
            Assert.Equal(new[] { ("1", "OUT", (short)1), ("7", "OUT", (short)2), ("4", "V+", (short)3), ("8", "V+", (short)4) },
                connects.Select(c => (c.Key.pinPad, c.Value.Pin, c.Value.Number)));
            // Each key is the connect's own (gate, pad).
            Assert.All(connects, c => Assert.Equal(c.Key, (c.Value.Gate, c.Value.Pad)));

            // A repeated (gate, pin) in one device.
            Assert.Throws<ArgumentException>(() => Parse(DevicesetXml.Replace("pin=\"V+\"", "pin=\"OUT\""), true));
            // A connect without pad in pad mode.
            Assert.Throws<NullReferenceException>(() => Parse(DevicesetXml.Replace(" pad=\"7\"", ""), false));
        }
    }
}
