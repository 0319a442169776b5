using System;
using System.Xml;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
  /// <summary>
  /// Class that stores needed information for the stepwise parsing of a FIBEX-File.
  /// </summary>
  class ParserInformation
  {
    /// <summary>
    /// Reference to the "Root" XmlNode of the FIBEX-File (for navigation).
    /// </summary>
    public XmlElement xmlRoot;
    /// <summary>
    /// Reference to the namespace manager for the used fibex file.
    /// </summary>
    public XmlNamespaceManager xmlNamespaceManager;
    /// <summary>
    /// Representation for Model in DataStorage.
    /// </summary>
    public InternalData.Interfaces.IDataStructureSuperUser ecuNetworkData;
    /// <summary>
    /// Reference to the DictionarymManager.
    /// </summary>
    public DictionaryManager dictionaryManager;
    /// <summary>
    /// Reference to the FIBEXCommParser.
    /// </summary>
    public FIBEXCommunicationParser m_FIBEXCommunicationParser;
    /// <summary>
    /// Reference to the FIBEXTopoParser.
    /// </summary>
    public FIBEXTopologyParser m_FIBEXTopologyParser;
    /// <summary>
    /// Reference to the FIBEXProcInfoParser.
    /// </summary>
    public FIBEXProcessingInfoParser m_FIBEXProcessingInfoParser;
    /// <summary>
    /// Delegate used for sending messages.
    /// </summary>
    public MessageManager.Interfaces.SendMessage sendMessage;
    /// <summary>
    /// Reference to the FormatProvider used for parsing the FIBEX-File.
    /// </summary>
    public IFormatProvider formatProvider;
    /// <summary>
    /// Selects which bus types and channels are imported; its CurrentBusType tells the parsers
    /// which network is being processed.
    /// </summary>
    public ImportFilter importFilter;
  }
}
