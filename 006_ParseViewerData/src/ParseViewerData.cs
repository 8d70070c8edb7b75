/*
 * Loads an XML description of a chart view from the address in ViewerAddress, for a given pixel
 * size, and maps it into plain data objects. The reply is read by element local name, so
 * namespaces do not matter: ChartInfo and ShipInfo children fill the matching objects, and the
 * children of Charts become chart names. GetViewerData turns any failure into a WrongAddress
 * status instead of throwing. GetImage returns only the chart names and lets errors propagate.
 * ViewerData groups the three parts and starts with Status Succes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Globalization;
using System.IO;

namespace ParseViewerData
{
    public class ParseViewerData
    {
        string _viewerAddress;
        public string ViewerAddress { get { return _viewerAddress; } set { if (value.StartsWith("http://")) _viewerAddress = value; else _viewerAddress = "http://" + value; } }

        /// <summary>
        /// Width and height are stored in ChartInfo and also form the last two path segments, so
        /// 800 and 600 request the address plus /Info/800/600. ViewerDataReceiver compares the
        /// stored size with its own before raising DataReceived.
        /// </summary>
        public ViewerData GetViewerData(int width, int height)
        {
            ViewerData viewerdata = new ViewerData();
            // Room for at least three chart names; a reply with more gets room for each below.
            viewerdata.Charts = new string[3];
            try
            {
                viewerdata.ChartInfo.Width = width;
                viewerdata.ChartInfo.Height = height;

                XDocument xdoc;
                // DtdProcessing.Ignore lets a reply with a DOCTYPE load instead of failing,
                // without expanding its entity definitions.
                using (XmlReader reader = XmlReader.Create(_viewerAddress + @"/Info/" + width + @"/" + height, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                    xdoc = XDocument.Load(reader);
                // The query is lazy, so it is evaluated again each time it is enumerated: once
                // when counted and again when the names are copied.
                IEnumerable<XElement> stockElements = from a in xdoc.Descendants()
                                                      where a.Name.LocalName == "Charts"
                                                      select a;

                IEnumerable<XElement> stockElementschartinfo = from a in xdoc.Descendants()
                                                               where a.Name.LocalName == "ChartInfo"
                                                               select a;
                // Elements() yields the children of every matching ChartInfo element, so if
                // several appear, later values overwrite earlier ones. Unknown child names are
                // skipped. A parse failure jumps to the catch with the fields read so far already
                // set.
                foreach (XElement el in stockElementschartinfo.Elements())
                {
                    switch (el.Name.LocalName)
                    {
                        case "CenterLatitude":
                            // InvariantCulture makes 52.5 read as 52.5 whatever the machine's
                            // decimal separator.
                            viewerdata.ChartInfo.CenterLatitude = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "CenterLongitude":
                            viewerdata.ChartInfo.CenterLongitude = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Scale":
                            // int.Parse and DateTime.Parse below use the current culture, unlike
                            // the doubles.
                            viewerdata.ChartInfo.Scale = int.Parse(el.Value);
                            break;
                        case "Rotation":
                            viewerdata.ChartInfo.Rotation = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "ChartDateTime":
                            viewerdata.ChartInfo.ChartDateTime = DateTime.Parse(el.Value);
                            break;                      
                            
                        default:
                            break;
                    }
                }
                IEnumerable<XElement> stockElementsShipInfo = from a in xdoc.Descendants()
                                                              where a.Name.LocalName == "ShipInfo"
                                                              select a;
                // Children missing from the reply keep their defaults: MMSI and Name stay null,
                // and numbers stay 0.
                foreach (XElement el in stockElementsShipInfo.Elements())
                {
                    switch (el.Name.LocalName)
                    {
                        case "MMSI":
                            viewerdata.ShipInfo.MMSI = el.Value;
                            break;
                        case "Name":
                            viewerdata.ShipInfo.Name = el.Value;
                            break;
                        case "Latitude":
                            viewerdata.ShipInfo.Latitude = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Longitude":
                            viewerdata.ShipInfo.Longitude = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "COG":
                            viewerdata.ShipInfo.COG = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Heading":
                            viewerdata.ShipInfo.Heading = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "SOG":
                            viewerdata.ShipInfo.SOG = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "ROT":
                            viewerdata.ShipInfo.ROT = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "ImoType":
                            viewerdata.ShipInfo.ImoType = int.Parse(el.Value);
                            break;
                        case "ERIType":
                            viewerdata.ShipInfo.ERIType = int.Parse(el.Value);
                            break;
                        case "Length":
                            viewerdata.ShipInfo.Length = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Width":
                            viewerdata.ShipInfo.Width = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Height":
                            viewerdata.ShipInfo.Height = double.Parse(el.Value, CultureInfo.InvariantCulture);
                            break;
                        default:
                            break;
                    }
                }
                // Chart names are stored in document order, all of them.
                viewerdata.Charts = new string[Math.Max(3, stockElements.Elements().Count())];
                int i = 0;
                foreach (XElement el in stockElements.Elements())
                {
                    // Value joins all text inside the element, including that of nested elements.
                    viewerdata.Charts[i] = el.Value;
                    i++;
                }
            }
            catch (Exception)
            {
                // Network, XML and number errors all end up here. The partly filled object is
                // still returned, so callers must check Status before trusting its fields.
                viewerdata.Status = Status.WrongAddress;

            }
            return viewerdata;
        }

        /// <summary>
        /// Returns every chart name from ViewerAddress as a list; exceptions are not caught.
        /// </summary>
        public List<string> GetImage(int width, int height)
        {
            List<string> charts = new List<string>();
            XDocument xdoc;
            using (XmlReader reader = XmlReader.Create(_viewerAddress + @"/Info/" + width + @"/" + height, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                xdoc = XDocument.Load(reader);
            IEnumerable<XElement> stockElements = from a in xdoc.Descendants()
                                                  where a.Name.LocalName == "Charts"
                                                  select a;

            foreach (XElement el in stockElements.Elements())
            {
                // Unlike GetViewerData, there is no minimum size; a reply without Charts children
                // yields an empty list.
                charts.Add(el.Value);
            }
            return charts;
        }
    }

    /// <summary>
    /// Succes is the constructor default; only the catch in GetViewerData sets WrongAddress.
    /// </summary>
    public enum Status {WrongAddress,Succes}

    /// <summary>
    /// The constructor creates empty ChartInfo and ShipInfo objects so the parser can set their
    /// properties directly. Charts stays null until GetViewerData assigns it.
    /// </summary>
    public class ViewerData
    {
        public Status Status { get; set; }
        public ViewerData()
        {
            ChartInfo = new ChartInfo();
            ShipInfo = new ShipInfo();
            Status = Status.Succes;
        }
        public ChartInfo ChartInfo { get; set; }
        public ShipInfo ShipInfo { get; set; }
        public string[] Charts { get; set; }
    }

    public class ShipInfo
    {
        public string MMSI { get; set; }
        public string Name { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double COG { get; set; }
        public double Heading { get; set; }
        public double SOG { get; set; }
        public double ROT { get; set; }
        /// <summary>
        /// GetViewerData does not set these two, so they stay 0.
        /// </summary>
        public int XPosRelativeChart { get; set; }
        public int YPosRelativeChart { get; set; }

        public int ImoType { get; set; }
        public int ERIType { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        
    }

    public class ChartInfo
    {
        public double CenterLatitude { get; set; }
        public double CenterLongitude { get; set; }
        public int Scale { get; set; }
        public double Rotation { get; set; }
        public DateTime ChartDateTime { get; set; }
        /// <summary>
        /// Width and Height hold the requested pixel size, not values read from the reply.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
    }


}
