using System.Collections.Generic;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  ///<summary>
  /// An instance of this class passes the information to the parser
  /// about which subset of the scenario data has to be imported.
  ///</summary>
  class ImportFilter : Interfaces.IImportFilter
  {
    #region Members

    ///<summary>
    /// The list of bus types which are marked to be imported
    ///</summary>
    private IList<Interfaces.EProtocolType> m_BusTypesToImport;

    ///<summary>
    /// The list of (flexray) channels, which are marked to be imported
    ///</summary>
    private IList<string> m_ChannelsToImport;

    /// <summary>
    /// The bus type of the network that is currently processed by the import parser
    /// </summary>
    private Interfaces.EProtocolType m_CurrentBusType;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the list of the protocol types of the networks, which are to be imported.
    /// </summary>
    public IList<torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType> BusTypesToImport
    {
      get
      {
        // Returns the live list, not a copy, so changes made through this getter change the filter
        // itself; there is no setter to replace it.
        return m_BusTypesToImport;
      }
    }

    /// <summary>
    /// Gets the list of the names of the flexray channels, which are to be imported.
    /// </summary>
    public IList<string> ChannelsToImport
    {
      get
      {
        // Returns the live list, like BusTypesToImport; it starts empty.
        return m_ChannelsToImport;
      }
    }

    /// <summary>
    /// Gets or sets the the bus type of the network that is currently processed by the import parser
    /// </summary>
    public torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType CurrentBusType
    {
      get
      {
        // Holds the enum's default value until a parser sets it.
        return m_CurrentBusType;
      }
      set
      {
        m_CurrentBusType = value;
      }
    }

    #endregion

    #region Constructors

    ///<summary>
    /// Initializes a new import filter
    ///</summary>
    public ImportFilter()
    {
      // Both lists are created here and never reassigned, so readers can enumerate them without
      // null checks.
      m_BusTypesToImport = new List<torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType>();
      m_ChannelsToImport = new List<string>();
    }

    #endregion
  }
}
