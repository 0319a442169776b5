/*
 * Models a ground-state task that extends HILTask with five parameters (startup sync mode, maximum
 * cycle counter value, shift flag, phase shift and entry C code). Both constructors create these
 * parameters, and they are written and restored through custom serialization. The task accepts no
 * child types, while parent lookups and all register and unregister calls are left to HILTask.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
  
  /// <summary>
  /// HILGroundStateTask
  /// </summary>
  [System.Serializable]
  internal class HILGroundStateTask : HILTask
  {
    #region Members

    /// <summary>
    /// StartupSyncMode
    /// </summary>
    private IParameter m_StartupSyncMode = null;

    /// <summary>
    /// MaxCycleCounterValue
    /// </summary>
    private IParameter m_MaxCycleCounterValue = null;

    /// <summary>
    /// IsShifted
    /// </summary>
    private IParameter m_IsShifted = null;

    /// <summary>
    /// PhaseShift
    /// </summary>
    private IParameter m_PhaseShift = null;

    /// <summary>
    /// EntryCCode
    /// </summary>
    private IParameter m_EntryCCode = null;


    #endregion // Members

    #region CTor

    /// <summary>
    /// CTor
    /// </summary>
    /// <param name="id"></param>
    /// <param name="sendMessage"></param>
    public HILGroundStateTask(
      string id,
      SendMessage sendMessage)
      : base(id, sendMessage)
    {
      // Fixes the element kind as HILGroundStateTask before this class's parameters are added.
      m_Type = EElementType.HILGroundStateTask;
      CreateParameters();
    }

    public HILGroundStateTask(SerializationInfo info, StreamingContext context) :
      base(info, context)
    {
      try
      {
        // Parameters are created first so the restore blocks below have objects to assign into;
        // absent or null keys leave the defaults from CreateParameters.
        CreateParameters();

        object value;
        System.IFormatProvider formatProvider = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        if (m_DeserializedParametes.TryGetValue("m_StartupSyncMode", out value) && value != null)
        {
          // Unboxing cast: the stored object must unbox to EStartupSyncMode, otherwise the catch
          // throws a SerializationException.
          m_StartupSyncMode.Value = (EStartupSyncMode)value;
        }

        if (m_DeserializedParametes.TryGetValue("m_MaxCycleCounterValue", out value) && value != null)
        {
          // A negative stored number, e.g. -1, fails ToUInt32 and ends in a
          // SerializationException.
          m_MaxCycleCounterValue.Value = System.Convert.ToUInt32(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_IsShifted", out value) && value != null)
        {
          m_IsShifted.Value = System.Convert.ToBoolean(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_PhaseShift", out value) && value != null)
        {
          m_PhaseShift.Value = System.Convert.ToInt32(value, formatProvider);
        }

        if (m_DeserializedParametes.TryGetValue("m_EntryCCode", out value) && value != null)
        {
          // The stored object is cast to IList<string> and assigned in place of the empty list set
          // in CreateParameters.
          m_EntryCCode.Value = (IList<string>)value;
        }
      }
      catch
      {
        // Every failure above, including a bad cast, surfaces only as a plain
        // SerializationException without the original cause.
        throw new SerializationException();
      }
    }
    #endregion // CTor

    /// <summary>
    /// Each parameter is created with its default and registered under its Id; EntryCCode is the
    /// only one not marked configurable.
    /// </summary>
    protected  void CreateParameters()
    {
      m_StartupSyncMode = new Parameter("StartupSyncMode", typeof(EStartupSyncMode), EStartupSyncMode.NoStartupSync, true, m_SendMessage);
      m_ParametersCollection.Add(m_StartupSyncMode.Id, m_StartupSyncMode);

      m_MaxCycleCounterValue = new Parameter("MaxCycleCounterValue", typeof(uint), 0, true, m_SendMessage);
      m_ParametersCollection.Add(m_MaxCycleCounterValue.Id, m_MaxCycleCounterValue);

      m_IsShifted = new Parameter("IsShifted", typeof(bool), false, true, m_SendMessage);
      m_ParametersCollection.Add(m_IsShifted.Id, m_IsShifted);

      m_PhaseShift = new Parameter("PhaseShift", typeof(int), 0, true, m_SendMessage);
      m_ParametersCollection.Add(m_PhaseShift.Id, m_PhaseShift);

      // Created with a null value and then given an empty list after registration, so a new task
      // starts with an empty list rather than null.
      m_EntryCCode = new Parameter("EntryCCode", typeof(IList<string>), null, false, m_SendMessage);
      m_ParametersCollection.Add(m_EntryCCode.Id, m_EntryCCode);
      m_EntryCCode.Value = new List<string>();
    }

    #region Serialization
    /// <summary>
    /// GetObjectData
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Keys must match the names the deserializing constructor reads; HILTask's data is added
      // afterwards by the base call.
      info.AddValue("m_StartupSyncMode", this.m_StartupSyncMode.Value);
      info.AddValue("m_MaxCycleCounterValue", this.m_MaxCycleCounterValue.Value);
      info.AddValue("m_IsShifted", this.m_IsShifted.Value);
      info.AddValue("m_PhaseShift", this.m_PhaseShift.Value);
      info.AddValue("m_EntryCCode", this.m_EntryCCode.Value);
      base.GetObjectData(info, context);
    }

    #endregion 

    #region Child Parend Interface Implementation

    /// <summary>
    /// GetChilds
    /// </summary>
    /// <param name="childType"></param>
    /// <returns></returns>
    public override IList<IElement> GetChilds(EElementType childType)
    {
      // A ground-state task has no child types, so every request throws.
      throw new IncorrectElementTypeException(childType);
    }

    /// <summary>
    /// GetParents
    /// </summary>
    /// <param name="parentType"></param>
    /// <returns></returns>
    public override IList<IElement> GetParents(EElementType parentType)
    {
      // Parent lookup is delegated entirely to HILTask; a null result from it is turned into
      // IncorrectElementTypeException.
      IList<IElement> elements = base.GetParents(parentType);
      if (elements == null)
      {
        throw new IncorrectElementTypeException(parentType);
      }

      return elements;
    }

    /// <summary>
    /// RegisterChild
    /// </summary>
    /// <param name="childElement"></param>
    /// <remarks>Performs consistency check on object model child element type.</remarks>
    public override void RegisterChild(IElementSuperUser childElement)
    {
      // Pure delegation: any type check on children comes from HILTask.
      base.RegisterChild(childElement);
    }

    /// <summary>
    /// UnregisterChild
    /// </summary>
    /// <param name="childElement"></param>
    /// <remarks>Performs consistency check on object model child element type.</remarks>
    public override void UnregisterChild(IElementSuperUser childElement)
    {
      base.UnregisterChild(childElement);
    }

    /// <summary>
    /// RegisterParent
    /// </summary>
    /// <param name="parentElement"></param>
    /// <remarks>Performs consistency check on object model parent element type.</remarks>
    public override void RegisterParent(IElementSuperUser parentElement)
    {
      // Pure delegation: which parent types are accepted is decided by HILTask.
      base.RegisterParent(parentElement);
    }

    /// <summary>
    /// UnregisterParent
    /// </summary>
    /// <param name="parentElement"></param>
    /// <remarks>Performs consistency check on object model parent element type.</remarks>
    public override void UnregisterParent(IElementSuperUser parentElement)
    {
      base.UnregisterParent(parentElement);
    }

    #endregion
  }
}
