#region Using Directives

using System;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager;
using torneTec.FlexRayMM.MessageManager.Interfaces;

#endregion

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX.CAN
{
  /// <summary>
  /// Takes over all checks done on the internally stored ECU network data. 
  /// </summary>
  internal class DataModelCheckerCAN
  {
    #region Internal Properties

    /// <summary>
    /// The <see cref="torneTec.FlexRayMM.MessageManager.Interfaces.SendMessage"/> class to send messages to
    /// the message manager.
    /// </summary>
    internal SendMessage SendMessage
    {
      set { m_SendMessage = value; }
      get { return m_SendMessage; }
    }


    /// <summary>
    /// The <see cref="torneTec.FlexRayMM.DataManager.InternalData.DataStructureSuperUser"/> Class.
    /// This class contains all links between all internal available ECU network information
    /// such as segments, subsegments, clusters, ECUs, signals etc.
    /// </summary>
    internal IDataStructureSuperUser ECUNetworkData
    {
      set { m_ECUNetworkData = value; }
      get { return m_ECUNetworkData; }
    }

    #endregion

    #region Public Properties


    /// <summary>
    /// The used format provider. Needed e.g. by for the 
    /// <see cref="System.String.Format(IFormatProvider, String, Object[])"/>
    /// method.
    /// </summary>
    public IFormatProvider FormatProvider
    {
      // Stored as given, with no null check and no default provider put in its place.
      set { m_FormatProvider = value; }
      get { return m_FormatProvider; }
    }


    #endregion

    #region Public Methods

    /// <summary>
    /// The default constructor. Does nothing at the moment.
    /// </summary>
    public DataModelCheckerCAN()
    {
    }

    /// <summary>
    /// Copies the references of the members into the <see cref="DataModelChecker"/> class
    /// specified by the parameter commonChecker.
    /// </summary>
    /// <param name="commonChecker">The <see cref="DataModelChecker"/> class to which the
    /// references of the mebers should be copied.</param>
    public void RegisterAt(DataModelChecker commonChecker)
    {
      // Only the most recent common checker is kept here; registering again leaves the callback
      // set on the earlier checker.
      m_CommonChecker = commonChecker;
      // Plain assignment replaces any payload length callback already set on the common checker,
      // so the checker registered last decides the limit.
      m_CommonChecker.GetMaxPayloadLengthRequest = new DataModelChecker.GetMaxPayloadLengthDelegate(GetMaxPayloadLength);
    }


    /// <summary>
    /// Only returns 8 as the maximum number of bytes within one CAN message.
    /// </summary>
    /// <returns>8</returns>
    public int GetMaxPayloadLength()
    {
      // A classic CAN data frame carries at most 8 data bytes, so this limit is fixed and needs no
      // network data.
      return 8;
    }

    #endregion


    #region Private Members

    //	The MessageManager.
    //	Used to send messages.
    private SendMessage m_SendMessage;

    //	The data structure super user. Used to get all internal data.
    private IDataStructureSuperUser m_ECUNetworkData;

    //  The format provider to use
    private IFormatProvider m_FormatProvider;

    #endregion


    #region Private References

    //  Reference to the common data model checker
    private DataModelChecker m_CommonChecker;

    #endregion
  }
}
