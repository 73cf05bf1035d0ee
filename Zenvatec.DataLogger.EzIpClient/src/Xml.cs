/*
 * Defines the classes that XmlSerializer maps to and from the service's XML documents, all under
 * one namespace. List subclasses such as Devices, Services and Firmwares give their collections a
 * root element name. The data classes set non-null defaults in their constructors. Where a stored
 * type does not serialize as needed, an [XmlIgnore] property holds the value, and a string
 * property under the element name converts it on write and parses it on read. Firmware writes its
 * own XML, so that each firmware component becomes an element named after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Zenvatec.DataLogger.EzIpClient
{
    public static class XmlDefaults
    {
        public const string Namespace = "http://devices.vendor.example/xml/1.0";
        /// <summary>
        /// The false argument turns off the byte order mark, so the output starts directly with the
        /// XML text.
        /// </summary>
        public static readonly Encoding Encoding = new UTF8Encoding(false);
    }

    /// <summary>
    /// Serializes as a Devices root that holds one element per Device.
    /// </summary>
    [XmlRoot(ElementName = "Devices",
             Namespace = XmlDefaults.Namespace)]
    public class Devices : List<Device>
    {
        public Devices()
        {
        }

        public Devices(IEnumerable<Device> devices)
            : base(devices)
        {
        }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class Device
    {
        /// <summary>
        /// ConnectedUser is left null here, unlike the other strings.
        /// </summary>
        public Device()
        {
            SerialNumber = String.Empty;
            Model = String.Empty;
            Status = DeviceStatus.Offline;
            Services = new Services();
            Schedule = new Schedule();
        }

        public string SerialNumber { get; set; }
        public string Model { get; set; }
        public DeviceStatus Status { get; set; }
        public string ConnectedUser { get; set; }
        [XmlIgnore]
        public bool Updatable { get; set; }
        /// <summary>
        /// Writes "True" or "False". On read, Boolean.Parse accepts either case, and any other text
        /// throws FormatException.
        /// </summary>
        [XmlElement("Updatable")]
        public string XmlUpdatable
        {
            get { return this.Updatable.ToString(); }
            set { this.Updatable = Boolean.Parse(value.ToLower()); }
        }
        public Services Services { get; set; }
        public Schedule Schedule { get; set; }
    }

    [XmlRoot(ElementName = "Services",
             Namespace = XmlDefaults.Namespace)]
    public class Services : List<Service>
    {
        public Services()
        {
        }

        public Services(IEnumerable<Service> services)
            : base(services)
        {
        }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class Service : IEquatable<Service>
    {
        public Service()
        {
            Type = String.Empty;
            ID = String.Empty;
            Name = String.Empty;
            Ports = new List<ushort>();
            Notes = String.Empty;
        }

        /// <summary>
        /// The copy gets its own Ports list, so adding or removing ports on one does not affect the
        /// other. A null Type, ID or Name in the source throws NullReferenceException.
        /// </summary>
        public Service(Service sourceService)
        {
            Type = sourceService.Type.ToString();
            ID = sourceService.ID.ToString();
            Name = sourceService.Name.ToString();
            Ports = new List<ushort>(sourceService.Ports.ToArray());
            Notes = sourceService.Notes;
        }

        /// <summary>
        /// Compares every field by value and the ports in order, so [80, 443] and [443, 80] are
        /// unequal. List&lt;Service&gt;.Contains and IndexOf use this method through
        /// EqualityComparer.
        /// </summary>
        public bool Equals(Service other)
		{
			if(other == null)
			{
				return false;
			}

			if(Type != other.Type)
			{
				return false;
			}

			if(ID != other.ID)
			{
				return false;
			}

			if(Name != other.Name)
			{
				return false;
			}

			if(Notes != other.Notes)
			{
				return false;
			}

			if(Ports.Count != other.Ports.Count)
			{
				return false;
			}

			for(int idx = 0; idx < Ports.Count; idx++)
			{
				if(Ports[idx] != other.Ports[idx])
				{
					return false;
				}
			}

			return true;
		}

        public string Type { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Each port is written as a Port element inside a Ports element.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Port")]
        public List<ushort> Ports { get; set; }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class Schedule
    {
        public Schedule()
        {
            Interval = IntervalKinds.None;
        }

        [XmlIgnore]
        public IntervalKinds Interval { get; set; }
        [XmlElement("Interval")]
        public string XmlInterval
        {
            get { return this.Interval.ToString(); }
            // A missing or empty value means None. Otherwise Enum.Parse needs a member name in
            // exact case, or a number, and throws on anything else.
            set
            {
                if(String.IsNullOrEmpty(value))
                {
                    this.Interval = IntervalKinds.None;
                    return;
                }
                this.Interval = (IntervalKinds)Enum.Parse(typeof(IntervalKinds), value);
            }
        }
        public int? HourOfDay { get; set; }
        public int? DayOfWeek { get; set; }
        public int? DayOfMonth { get; set; }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class SystemLog
    {
        public SystemLog()
        {
            this.Stamp = DateTimeOffset.MinValue;
            Service = String.Empty;
            Level = LogLevel.Debug;
            Text = String.Empty;
        }

        [XmlIgnore]
        public DateTimeOffset Stamp { get; set; }
        [XmlElement("Stamp")]
        public string XmlStamp
        {
            // Writes seven fractional digits and the UTC offset, so DateTimeOffset.Parse reads the
            // value back with the same offset.
            get { return this.Stamp.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"); }
            set { this.Stamp = DateTimeOffset.Parse(value); }
        }
        public string Service { get; set; }
        public LogLevel Level { get; set; }
        public string Text { get; set; }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class HealthReport
    {
        public HealthReport()
        {
            this.UpTime = TimeSpan.Zero;
            Firmware = new Firmware();
        }

        public float CpuTemp { get; set; }
        [XmlIgnore]
        public TimeSpan UpTime { get; set; }
        [XmlElement("UpTime")]
        public string XmlUpTime
        {
            // TimeSpan.ToString gives [d.]hh:mm:ss[.fffffff]; for example, 1 day 2 hours becomes
            // "1.02:00:00", which TimeSpan.Parse reads back.
            get { return this.UpTime.ToString(); }
            set { this.UpTime = TimeSpan.Parse(value); }
        }
        public float LoadAverage { get; set; }
        public int MemoryUsed { get; set; }
        public int MemoryFree { get; set; }
        public int FlashUsed { get; set; }
        public int FlashFree { get; set; }
        public Firmware Firmware { get; set; }
    }


    [XmlRoot(ElementName = "Firmwares",
             Namespace = XmlDefaults.Namespace)]
    public class Firmwares : List<Firmware>
    {
        public Firmwares()
        {
        }

        public Firmwares(IEnumerable<Firmware> firmwares)
            : base(firmwares)
        {
        }
    }

    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class Firmware : IXmlSerializable
    {
        /// <summary>
        /// Maps each component's element name to its text; Model is kept apart in its own property.
        /// </summary>
        Dictionary<string, string> firmwares;

        public Firmware()
        {
            Model = String.Empty;
            firmwares = new Dictionary<string, string>();
        }

        public string Model { get; set; }
        public string this[string component]
        {
            // A missing component reads as an empty string rather than throwing.
            get
            {
                if(firmwares.ContainsKey(component))
                {
                    return firmwares[component];
                }
                return String.Empty;
            }
            // Adds the component or replaces its value.
            set
            {
                firmwares[component] = value;
            }
        }
        public ICollection<string> Components
        {
            // Returns the dictionary's live key view, so it reflects later additions.
            get { return firmwares.Keys; }
        }
        public bool ContainsComponent(string component)
        {
            return firmwares.ContainsKey(component);
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Starts with the reader on the Firmware start tag and leaves it past the matching end
        /// tag. Each child's local name becomes a key, except Model, which fills the property, so a
        /// component stored under the key "Model" comes back as the Model value. Self-closing
        /// children are skipped and stored nowhere.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();

            if(isEmptyElement)
            {
                return;
            }

            // Each child is expected to hold text only; the reads after the value step past
            // the text node, if any, and the end tag. A child with nested elements would throw off this
            // sequence.
            while(reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
            {
                string localName = reader.LocalName;

                isEmptyElement = reader.IsEmptyElement;
                reader.Read();

                // A child with no text leaves the reader on its end tag with an empty Value, so it
                // is stored as an empty string.
                if(!isEmptyElement)
                {
                    if(localName == "Model")
                    {
                        Model = reader.Value;
                    }
                    else
                    {
                        firmwares[localName] = reader.Value;
                    }

                    if(reader.NodeType != System.Xml.XmlNodeType.EndElement)
                    {
                        reader.Read(); // Skip Value node
                    }
                    reader.Read(); // Skip End Element node
                }
            }

            reader.Read(); // Consume End Element node
        }

        /// <summary>
        /// The serializer writes the enclosing Firmware tags; this method writes Model first, then
        /// one element per component in dictionary order.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Model");
            writer.WriteString(this.Model);
            writer.WriteEndElement();

            foreach(string component in firmwares.Keys)
            {
                writer.WriteStartElement(component);
                writer.WriteString(firmwares[component]);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Holds the fields of a service reply; a ServiceException carries one when built with a
    /// constructor that takes it.
    /// </summary>
    [XmlRoot(Namespace = XmlDefaults.Namespace)]
    public class Response
    {
        public Response()
        {
            StatusText = String.Empty;
            Method = String.Empty;
            Path = String.Empty;
        }

        public int StatusCode { get; set; }
        public string StatusText { get; set; }
        public string Method { get; set; }
        public string Path { get; set; }
    }
}
