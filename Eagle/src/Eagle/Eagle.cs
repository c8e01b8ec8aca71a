/*
 * Turns parsed deviceset XML elements into a small object model: a deviceset holds its gates and
 * devices, and a device holds its connects, keyed by gate and pin or by pad, plus its technologies
 * with their name/value attributes. EagleFileImporter walks the tree top-down. Each Process method
 * builds objects for the elements it is given, fills their child collections by calling the next
 * method down, and then appends them to the caller's list. The processingSymbol flag is passed
 * unchanged from devicesets down to connects, where it picks the connect key and whether pads are
 * split.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Eagle
{
    public class Attribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Connect
    {
        public string Gate { get; set; }
        public string Pin { get; set; }
        public string Pad { get; set; }
        /// <summary>
        /// Position of the connect within its device, counted from 1 in the order the connect
        /// entries are produced.
        /// </summary>
        public short Number { get; set; }
    }

    public class Device
    {
        public string Name { get; set; }
        public string Package { get; set; }
        /// <summary>
        /// Keyed by (gate, pin) when processingSymbol is true, or by (pad token, pad token)
        /// otherwise.
        /// </summary>
        public Dictionary<(string gate, string pinPad), Connect> Connects { get; set; } = new Dictionary<(string gate, string pinPad), Connect>();
        public List<Technology> Technologies { get; set; } = new List<Technology>();
    }

    public class Deviceset
    {
        public string Name { get; set; }
        public string Prefix { get; set; }
        public string Description { get; set; }
        public List<Gate> Gates { get; set; } = new List<Gate>();
        public List<Device> Devices { get; set; } = new List<Device>();
    }

    public class EagleFileImporter
    {
        /// <summary>
        /// Element names matched against node names and passed to Descendants, except Symbol, which
        /// is read as an attribute of each gate element.
        /// </summary>
        public const string Symbol = "symbol";
        public const string Deviceset = "deviceset";
        public const string DevicesetDescription = "description";
        public const string DevicesetGates = "gates";
        public const string DevicesetDevices = "devices";
        public const string DevicesetGate = "gate";
        public const string DevicesetDevice = "device";
        public const string DevicesetConnect = "connect";
        public const string DevicesetTechnology = "technology";
        public const string DevicesetTechnologyAttribute = "attribute";

        public const string AttributeName = "name";
        public const string AttributeX1 = "x1";
        public const string AttributeX2 = "x2";
        public const string AttributeY1 = "y1";
        public const string AttributeY2 = "y2";
        public const string AttributeWidth = "width";
        public const string AttributeCurve = "curve";
        public const string AttributeX = "x";
        public const string AttributeY = "y";
        public const string AttributeSize = "size";
        public const string AttributeRotation = "rot";
        public const string AttributeLength = "length";
        public const string AttributeRadius = "radius";
        public const string AttributeVisible = "visible";
        public const string AttributePrefix = "prefix";
        public const string AttributePackage = "package";
        public const string AttributeValue = "value";
        public const string AttributeGate = "gate";
        public const string AttributePin = "pin";
        public const string AttributePad = "pad";

        /// <summary>
        /// Appends one Deviceset per element, so any entries already in the list are kept.
        /// </summary>
        public static void ProcessDevicesetFromEagleXMLFile(List<Deviceset> devicesets, IEnumerable<XElement> eagleXMLFileDevicesets, bool processingSymbol = true)
        {
            foreach (var xElement in eagleXMLFileDevicesets)
            {
                // Name is read through .Value with no null check, so a deviceset without a name
                // attribute throws NullReferenceException; Prefix is optional and stays null when
                // absent.
                var deviceset = new Eagle.Deviceset
                {
                    Name = xElement.Attribute(AttributeName).Value,
                    Prefix = xElement.Attribute(AttributePrefix)?.Value
                };

                foreach (XElement element in xElement.Nodes())
                {
                    // Only description, gates and devices children are used; any other child
                    // element is ignored.
                    switch (element.Name.ToString())
                    {
                        case DevicesetDescription:
                            deviceset.Description = element.Value;
                            break;
                        case DevicesetGates:
                            // Descendants finds gate elements at any depth below the gates
                            // element, in document order.
                            ProcessGatesFromEagleXMLFile(deviceset.Gates, element.Descendants(DevicesetGate));
                            break;
                        case DevicesetDevices:
                            ProcessDevicesFromEagleXMLFile(deviceset.Devices, element.Descendants(DevicesetDevice), processingSymbol);
                            break;
                    }
                }

                devicesets.Add(deviceset);
            }
        }

        public static void ProcessGatesFromEagleXMLFile(List<Gate> gates, IEnumerable<XElement> eagleXMLFileGates)
        {
            foreach (var xElement in eagleXMLFileGates)
            {
                // The string casts give null for a missing attribute, while the double casts throw
                // when x or y is absent.
                var gate = new Gate
                {
                    Name = (string)xElement.Attribute(AttributeName),
                    Symbol = (string)xElement.Attribute(Symbol),
                    X = (double)xElement.Attribute(AttributeX),
                    Y = (double)xElement.Attribute(AttributeY)
                };

                gates.Add(gate);
            }
        }
        
        public static void ProcessDevicesFromEagleXMLFile(List<Device> devices, IEnumerable<XElement> eagleXMLFileDevices, bool processingSymbol = true)
        {
            foreach (var xElement in eagleXMLFileDevices)
            {
                // Name and Package become null when their attributes are missing.
                var device = new Eagle.Device
                {
                    Name = (string)xElement.Attribute(AttributeName),
                    Package = (string)xElement.Attribute(AttributePackage)
                };

                // Each call starts its own counter, so connect numbering restarts at 1 for every
                // device.
                ProcessConnectsFromEagleXMLFile(device.Connects, xElement.Descendants(DevicesetConnect), processingSymbol);
                ProcessTechnologiesFromEagleXMLFile(device.Technologies, xElement.Descendants(DevicesetTechnology));

                devices.Add(device);
            }
        }

        public static void ProcessConnectsFromEagleXMLFile(Dictionary<(string gate, string pinPad), Connect> connects, IEnumerable<XElement> eagleXMLFileConnects, bool processingSymbol = true)
        {
            // Both branches share this counter, so in pad mode it counts pad tokens rather than
            // connect elements.
            short number = 1;

            foreach (var xElement in eagleXMLFileConnects)
            {
                // Values are trimmed of surrounding whitespace; a missing attribute leaves the
                // field null rather than throwing.
                var connect = new Eagle.Connect
                {
                    Gate = xElement.Attribute(AttributeGate)?.Value?.Trim(),
                    Pin = xElement.Attribute(AttributePin)?.Value?.Trim(),
                    Pad = xElement.Attribute(AttributePad)?.Value?.Trim()
                };

                // In symbol mode there is one entry per connect element, keyed by its gate and
                // pin.
                if (processingSymbol)
                {
                    connect.Number = number++;
                    // Dictionary.Add throws ArgumentException if the same gate and pin appear
                    // twice in one device.
                    connects.Add((connect.Gate, connect.Pin), connect);
                }
                else
                {
                    // Each space-separated token in the pad attribute becomes its own connect
                    // whose Gate and Pad both hold the token and whose Pin is copied; for example
                    // pin VCC with pad "3 7" and the counter at 1 yields key ("3","3") numbered 1
                    // and key ("7","7") numbered 2.
                    var split = connect.Pad.Split(' ');
                    foreach (var s in split)
                    {
                        var connectDevice = new Eagle.Connect();
                        connectDevice.Pin = connect.Pin;
                        connectDevice.Number = number++;
                        connectDevice.Gate = s;
                        connectDevice.Pad = s;
                        // The key is (token, token), so the same pad token appearing twice within
                        // one device makes Add throw ArgumentException.
                        connects.Add((connectDevice.Gate, connectDevice.Pad), connectDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one Technology per element and fills its attribute list from every attribute
        /// element beneath it, at any depth.
        /// </summary>
        public static void ProcessTechnologiesFromEagleXMLFile(List<Technology> technologies, IEnumerable<XElement> eagleXMLFileTechnologies)
        {
            foreach (var xElement in eagleXMLFileTechnologies)
            {
                var technology = new Technology
                {
                    Name = (string)xElement.Attribute(AttributeName)
                };

                ProcessTechnologyAttributesFromEagleXMLFile(technology.Attributes, xElement.Descendants(DevicesetTechnologyAttribute));

                technologies.Add(technology);
            }
        }

        /// <summary>
        /// Copies the name and value of each element; either is null when its attribute is missing.
        /// </summary>
        public static void ProcessTechnologyAttributesFromEagleXMLFile(List<Attribute> attributes, IEnumerable<XElement> eagleXMLFileTechnologyAttributes)
        {
            foreach (var xElement in eagleXMLFileTechnologyAttributes)
            {
                var attribute = new Attribute
                {
                    Name = (string)xElement.Attribute(AttributeName),
                    Value = (string)xElement.Attribute(AttributeValue)
                };

                attributes.Add(attribute);
            }
        }

    }

    public class Gate
    {
        public string Name { get; set; }
        public string Symbol { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Technology
    {
        public string Name { get; set; }
        public List<Attribute> Attributes { get; set; } = new List<Attribute>();
    }
}
