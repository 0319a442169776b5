/*
 * Base for readers of FIBEX-Plus manufacturer extension blocks, one subclass per extension
 * version. Each Parse method takes one extension XML node and hands its values back through out
 * parameters, with a bool result. PostChecking takes no input and works on the stored network
 * data. The constructor stores what all subclasses share: the network data they fill, the message
 * callback and the namespace manager used for prefixed XPath queries.
 */
using System;
using System.Xml;

using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  abstract class FIBEXPlusImporter
  {
    protected IDataStructureSuperUser m_ECUNetworkData = null;
    protected SendMessage m_SendMessage = null;
    /// <summary>
    /// Left null by the constructor; it is only set through FIBEXPlusVersion.
    /// </summary>
    protected string m_FIBEXPlusVersion = null;
    protected XmlNamespaceManager m_XmlNamespaceManager = null;

    // public methods
    public abstract bool ParseAbsolutelyScheduledTimingExtension(XmlNode xmlManufacturerExtension, out UInt16 PDUPosition, out Int16 PDUUpdateBitPosition);

    public abstract bool ParseSignalInstanceExtension(XmlNode xmlManufacturerExtension, out Int16 updateBitPosition);

    public abstract bool ParseSignalExtension(XmlNode xmlManufacturerExtension, out string clamp15off);

    public abstract bool ParseControllerExtension(XmlNode xmlManufacturerExtension, out Boolean isLeadingColdStarter);

    public abstract void PostChecking();

    // constructor 
    public FIBEXPlusImporter(SendMessage sendMessage, XmlNamespaceManager xmlNamespaceManager, IDataStructureSuperUser ECUNetworkData)
    {
      m_SendMessage = sendMessage;
      m_XmlNamespaceManager = xmlNamespaceManager;
      m_ECUNetworkData = ECUNetworkData;
    }

    // accessors
    public string FIBEXPlusVersion
    {
      get { return m_FIBEXPlusVersion; }
      set { m_FIBEXPlusVersion = value; }
    }
  }
}
