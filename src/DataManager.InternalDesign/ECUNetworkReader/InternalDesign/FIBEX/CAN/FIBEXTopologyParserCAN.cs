using System;
using System.Collections.Generic;
using System.Xml;

using torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX;

namespace DataManager.InternalDesign.ECUNetworkReader.InternalDesign.FIBEX.CAN
{
  /// <summary>
  /// Class that overrides certain operations of the FIBEXTopologyParser in order to react on 
  /// special CAN elements, as well as calls to the event registration.
  /// </summary>
  class FIBEXTopologyParserCAN : SpecialisedFIBEXParser
  {
    /// <summary>
    /// Counts how many ECUs with each short name have been seen, so repeated names can be made
    /// unique.
    /// </summary>
    private IDictionary<string, int> m_EcuNames;

    /// <summary>
    /// Initializes a new instance of the FIBEXTopologyParserCAN class.
    /// </summary>
    public FIBEXTopologyParserCAN()
      : base()
    {
      m_EcuNames = new Dictionary<string, int>();
    }

    ///<summary>
    /// Registers the events used for this FIBEX-File.
    ///</summary>
    protected override void RegisterEvents(ParserInformation parserInfo)
    {
      // Assigned with = rather than +=, so this replaces any cluster list provider set earlier;
      // the events below are added alongside other handlers.
      parserInfo.m_FIBEXTopologyParser.GetClusterListRequest = GetCANClusterList;
      parserInfo.m_FIBEXTopologyParser.CCLoadedEvent += CCLoaded;
      parserInfo.m_FIBEXTopologyParser.ECULoadedEvent += ECULoaded;
    }

    ///<summary>
    /// Retrieves a list of all clusters that contain CAN-CCs.
    ///</summary>
    ///<returns>The list.</returns>
    private XmlNodeList GetCANClusterList()
    {
      return m_XmlRoot.SelectNodes("//fx:CLUSTER[fx:PROTOCOL='CAN']", m_XmlNamespaceManager);
    }

    public void ECULoaded(XmlNode XmlEcu, torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser ECU)
    {
      // Only ECUs referenced from a composite's ECU-REFS are renamed or counted; any other ECU
      // keeps its name untouched.
      XmlNode xmlEcu = m_XmlRoot.SelectSingleNode("/fx:FIBEX/fx:ELEMENTS/fx:COMPOSITES/fx:COMPOSITE/fx:ECU-REFS/fx:ECU-REF[@ID-REF='" + ECU.GetParameter("FibexId").Value + "']", m_XmlNamespaceManager);
      if (xmlEcu != null)
      {
        int i;
        String s = ECU.GetParameter("ShortName").Value.ToString();
        // The first ECU keeps its name and is stored with count 1; later ones get the next count
        // appended, e.g. "Gateway", then "Gateway2", then "Gateway3".
        if (m_EcuNames.TryGetValue(s, out i))
        {
          i++;
          ECU.GetParameter("ShortName").Value = s + i;
          m_EcuNames[s] = i;
        }
        else
        {
          m_EcuNames.Add(s, 1);
        }
      }
    }

    ///<summary>
    /// Parses an XmlNode for its CAN-CC specific features.
    ///</summary>
    ///<param name="XmlCC">Reference to the XmlNode.</param>
    ///<param name="CC">Reference to the object that represents some model object in 
    /// the data storage.</param>
    public void CCLoaded(XmlNode XmlCC, torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser CC)
    {
      foreach (XmlNode xmlChild in XmlCC.ChildNodes)
      {
        // Empty or whitespace-only elements are skipped, so the parameter keeps its earlier value
        // instead of failing conversion.
        if (xmlChild.InnerText.Trim().Length == 0)
          continue;
        switch (xmlChild.LocalName)
        {
          case "TIME-SEG0":
            // Convert.ToUInt32 throws on non-numeric, negative, fractional or too-large text, and
            // nothing here catches it.
            CC.GetParameter("TIME_SEG0").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "TIME-SEG1":
            CC.GetParameter("TIME_SEG1").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "SYNC-JUMP-WIDTH":
            CC.GetParameter("SYNC_JUMP_WIDTH").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "NUMBER-OF-SAMPLES":
            CC.GetParameter("NUMBER_OF_SAMPLES").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
        }
      }
    }
  }
}
