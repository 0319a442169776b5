/*
 * Implements the node configuration interface for a HIL node by working across two element stores:
 * the ECU network data, which holds ECU coding elements and ports, and the node data, which holds
 * the node, HIL frames, signal instances and tasks. SetDataStructuresReferences must run before
 * the other members, because the methods below read one of the two stores through the fields it
 * sets. Most public methods forward to internal overloads with silentMode false. Those overloads
 * check existence and element type, through the consistency checker, before changing the
 * configuration. Helper methods list the supported processor boards, I/O boards and communication
 * controllers, and deduce or clear physical data types on ECU coding elements.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System.Globalization;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
	internal partial class torneTecNodeConfigurationSupporter : IdSPACENodeConfigurationSupporter
	{
		#region Members

		/// <summary>
		/// Supplies the Can... and IsReferencedECUElementOk checks and the DetermineHILPort lookup
		/// that run before each change to the configuration.
		/// </summary>
		private torneTecNodeConsistencyChecker m_torneTecNodeConsistencyChecker;
		/// <summary>
		/// Store that holds the ECU coding elements and the ports looked up by portId; it is null
		/// until SetDataStructuresReferences runs.
		/// </summary>
		private IDataStructureSuperUser m_ECUNetworkData;
		/// <summary>
		/// Store of node-side elements (node, HIL frames, signal instances, tasks);
		/// RefreshAfterECUNetworkRead passes it by ref, so the called method can replace this
		/// reference.
		/// </summary>
		private IDataStructureSuperUser m_torneTecNodeData;
		/// <summary>
		/// Message queue handed in by the constructor and kept for the lifetime of the object.
		/// </summary>
		private SendMessage m_SendMessage;

        #region Miscellaneous

        // Used for compaitbility between different cultures.
        private IFormatProvider formatProvider;

        #endregion 

		#endregion

		#region Construktors

		/// <summary>
		/// Neither data store is set here; until SetDataStructuresReferences is called, any member
		/// that reads m_ECUNetworkData or m_torneTecNodeData meets a null field. The en-US format
		/// provider makes "1.5" parse as one and a half whatever the current culture is.
		/// </summary>
		public torneTecNodeConfigurationSupporter(IdSPACENodeConsistencyChecker torneTecNodeConsistencyChecker, SendMessage sendMessage)
		{			
			// The parameter is typed as the interface but is cast to the concrete checker, so
			// passing any other implementation throws InvalidCastException here.
			m_torneTecNodeConsistencyChecker = (global::torneTec.FlexRayMM.DataManager.torneTecNodeManager.torneTecNodeConsistencyChecker) torneTecNodeConsistencyChecker;			
			// Set the correspondent message queue
			m_SendMessage = sendMessage;
            // Set the format provider to avoid compatibility problems.
            this.formatProvider = CultureInfo.GetCultureInfo("en-US");
		}

		#endregion 

		#region Methods

		#region Public
		//General Members
		public void RefreshAfterECUNetworkRead()
		{
			// The node store goes by ref, so the called method can swap m_torneTecNodeData for a
			// new object; references to the old store held elsewhere would then no longer match
			// this field.
			CreatedSPACENodeGerm(ref m_torneTecNodeData,m_ECUNetworkData);
		}

		//Configuration Management
		/* Other */
		internal void SetDataStructuresReferences(IDataStructureSuperUser ECUNetworkData, IDataStructureSuperUser torneTecNodeData)
		{
			// Both references are replaced together; the lookups and checks in this class read one
			// or both of them.
			m_ECUNetworkData = ECUNetworkData;
			this.m_torneTecNodeData = torneTecNodeData;
		}
	
		/// <summary>
		/// Forwards with silentMode false; an unknown nodeId makes the overload throw
		/// ElementDoesNotExistException.
		/// </summary>
		public uint GetNumberOfSyncFrames(string nodeId)
		{
			uint numberOfSyncFrames = GetNumberOfSyncFrames(nodeId, false);
			return numberOfSyncFrames;
		}

		public uint GetNumberOfStartUpSyncFrames(string nodeId)
		{
			uint numberOfStartUpSyncFrames = GetNumberOfStartUpSyncFrames(nodeId, false);
			return numberOfStartUpSyncFrames;
		}

		/* Signals and Frames*/
		public void AssignSignalToSimulation(string nodeId, string signalInstanceId, string portId)
		{
			AssignSignalToSimulation(nodeId, signalInstanceId, portId, false);			
		}

		public void AssignFrameToSimulation(string nodeId, string frameId, string portId)
		{
			AssignFrameToSimulation(nodeId, frameId, portId, false);
		}

		public void AssignSignalToMonitoring(string nodeId, string signalInstanceId, string portId)
		{
			AssignSignalToMonitoring(nodeId, signalInstanceId, portId, false);
		}

		public void AssignFrameToMonitoring(string nodeId, string frameId, string portId)
		{
			AssignFrameToMonitoring(nodeId, frameId, portId, false);
		}

		public void RemoveSignalFromSimulation(string nodeId, string signalInstanceId, string portId)
		{
			RemoveSignalFromSimulation(nodeId, signalInstanceId, portId, false);			
		}

		public void RemoveFrameFromSimulation(string nodeId, string frameId, string portId)
		{
			RemoveFrameFromSimulation(nodeId, frameId, portId, false);
		}

		public void RemoveSignalFromMonitoring(string nodeId, string signalInstanceId, string portId)
		{
			RemoveSignalFromMonitoring(nodeId, signalInstanceId, portId, false);
		}

		public void RemoveFrameFromMonitoring(string nodeId, string frameId, string portId)
		{
			RemoveFrameFromMonitoring(nodeId, frameId, portId, false);
		}

		/* Tasks */
		public IElement CreateTask(string nodeId, ETaskType taskType, string taskShortName)
		{
			// Every branch below overwrites this initial value: CODE, SIMULATION and any unlisted
			// value map to NOT_APPLICABLE, and only COMMUNICATION keeps STANDARD.
			ECommunciationTaskType communciationTaskType = ECommunciationTaskType.STANDARD;
			switch (taskType)
			{
				case ETaskType.CODE:
					communciationTaskType = ECommunciationTaskType.NOT_APPLICABLE;
					break;
				case ETaskType.COMMUNICATION:
					communciationTaskType = ECommunciationTaskType.STANDARD;
					break;
				case ETaskType.SIMULATION:
				default:
					communciationTaskType = ECommunciationTaskType.NOT_APPLICABLE;
					break;
			}
			// The trailing arguments (true, 0u, false, false) are the same for every task type;
			// only the communication type differs between calls.
			IElement createdTask = CreateTask(nodeId, taskType, communciationTaskType, taskShortName, true, 0u, false, false);
			return createdTask;
		}

		public void RecalculateWCET(string taskId)
		{
			RecalculateWCET(taskId, false);
		}

		public void RemoveTask(string taskId)
		{
			// If the checker refuses the removal, IncorrectElementTypeException naming
			// HILGroundStateTask is thrown before any data changes.
			if (!m_torneTecNodeConsistencyChecker.CanTaskBeRemoved(taskId))
				throw new IncorrectElementTypeException(EElementType.HILGroundStateTask);

			RemoveTask(taskId, false);
		}

		public void AssignSignalToTask(string taskId, string signalInstanceId, string portId)
		{	
			// The public task methods pass false for both trailing flags.
			AssignSignalToTask(taskId, signalInstanceId, portId, false, false);
		}

		public void AssignFrameToTask(string taskId, string frameId, string portId)
		{
			AssignFrameToTask(taskId, frameId, portId, false, false);
		}

		public void RemoveSignalFromTask(string taskId, string signalInstanceId, string portId)
		{
			RemoveSignalFromTask(taskId, signalInstanceId, portId, false, false);
		}

		public void RemoveFrameFromTask(string taskId, string frameId, string portId)
		{
			RemoveFrameFromTask(taskId, frameId, portId, false, false);
		}

		/* Hardware */
		public void PrepareForCodeGeneration(string nodeId)
		{
			PrepareForCodeGeneration(nodeId, false);
		}

		public void SetHardwareType(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool removeTaskConfiguration)
		{
			SetHardwareType(nodeId, boardType, IOBoardType, CCType, removeTaskConfiguration, false);
		}

		/// <summary>
		/// Unlike the other forwarding methods, this one passes true as the last argument.
		/// </summary>
		public EBoardTypeCompatibilityLevel CheckConfigurationAgainstHardware(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			EBoardTypeCompatibilityLevel boardTypeCompatibilityLevel = CheckConfigurationAgainstHardware(nodeId, boardType, IOBoardType, CCType, true);
			return boardTypeCompatibilityLevel;
		}

		public void ListConfigurationViolations(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			ListConfigurationViolations(nodeId, boardType, IOBoardType, CCType, false);
		}

		/* Helper */
		public IList<ESupportedBoardType> GetSupportedProcessorBoards()
		{
			// A new list is built on each call, so a caller can change it without affecting later
			// calls.
			IList<ESupportedBoardType> supportedBoards = new List<ESupportedBoardType>();
			supportedBoards.Add(ESupportedBoardType.DS1006);
			supportedBoards.Add(ESupportedBoardType.DS1006Quad);
			supportedBoards.Add(ESupportedBoardType.DS1006Method3);
			return supportedBoards;
		}

		/// <summary>
		/// DS1006 and DS1006Quad accept DS2210 or No, and DS1006Method3 accepts only DS2212; any
		/// other board type yields an empty list.
		/// </summary>
		public IList<ESupportedIOBoardType> GetSupportedIOBoards(ESupportedBoardType boardType)
		{
			IList<ESupportedIOBoardType> supportedBoards = new List<ESupportedIOBoardType>();
			switch (boardType)
			{
				case ESupportedBoardType.DS1006:
					supportedBoards.Add(ESupportedIOBoardType.DS2210);
					supportedBoards.Add(ESupportedIOBoardType.No);
					break;
				case ESupportedBoardType.DS1006Quad:
					supportedBoards.Add(ESupportedIOBoardType.DS2210);
					supportedBoards.Add(ESupportedIOBoardType.No);
					break;
				case ESupportedBoardType.DS1006Method3:
					supportedBoards.Add(ESupportedIOBoardType.DS2212);
					break;
				default:
					break;
			}
			return supportedBoards;
		}

		/// <summary>
		/// Matches GetSupportedIOBoards. DS2210 (or DS2212 on DS1006Method3) offers all three
		/// controller variants plus No, and no I/O board offers only the 4-channel variant. Any
		/// pair not listed yields an empty list; for example, DS1006Method3 with No returns an
		/// empty list.
		/// </summary>
		public IList<ESupportedCCType> GetSupportedCCs(ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType)
		{
			IList<ESupportedCCType> supportedCCs = new List<ESupportedCCType>();

			switch (boardType)
			{
				case ESupportedBoardType.DS1006:
					switch (IOBoardType)
					{
						case ESupportedIOBoardType.DS2210:
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_4CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_8CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_12CHN);
							supportedCCs.Add(ESupportedCCType.No);
							break;
						case ESupportedIOBoardType.No:
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_4CHN);
							break;
						default:
							break;
					}
					break;
				case ESupportedBoardType.DS1006Quad:
					switch (IOBoardType)
					{
						case ESupportedIOBoardType.DS2210:
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_4CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_8CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_12CHN);
							supportedCCs.Add(ESupportedCCType.No);
							break;
						case ESupportedIOBoardType.No:
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_4CHN);
							break;
						default:
							break;
					}
					break;
				case ESupportedBoardType.DS1006Method3:
					switch (IOBoardType)
					{
						case ESupportedIOBoardType.DS2212:
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_4CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_8CHN);
							supportedCCs.Add(ESupportedCCType.DS2210_FLEXRAY_12CHN);
							supportedCCs.Add(ESupportedCCType.No);
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			return supportedCCs;
		}

		/// <summary>
		/// For each ECU coding element whose PhysicalDataType is still null, picks a physical type
		/// from its coded-to-physical conversion. Elements that already have a type are left as
		/// they are, but still get their min/max values deduced.
		/// </summary>
		public void DeducePhysicalDataTypes()
		{
			ECodedToPhysConversionType conversionType;
			double N0,N1;
			
			foreach (IElement parameter in m_ECUNetworkData.GetElements(EElementType.ECUCoding))
			{
				if (parameter.GetParameter("PhysicalDataType").Value == null)
				{
					// A null conversion type stays Undefined, which falls to the default branch
					// and leaves the element unchanged.
					conversionType = ECodedToPhysConversionType.Undefined;
					if (parameter.GetParameter("CodedToPhysConversionType").Value != null)
						conversionType = (ECodedToPhysConversionType) parameter.GetParameter("CodedToPhysConversionType").Value;
					switch (conversionType)
					{
						// Identical and TextTable both copy the coded type unchanged and mark it
						// usable and deduced.
						case ECodedToPhysConversionType.Identical:
							parameter.GetParameter("PhysicalDataType").Value = parameter.GetParameter("CodedDataType").Value;
							parameter.GetParameter("IsPhysicalDataTypeUsable").Value = true;
							parameter.GetParameter("IsPhysicalDataTypeDeduced").Value = true;								
							break;
						case ECodedToPhysConversionType.TextTable:
							parameter.GetParameter("PhysicalDataType").Value = parameter.GetParameter("CodedDataType").Value;
							parameter.GetParameter("IsPhysicalDataTypeUsable").Value = true;
							parameter.GetParameter("IsPhysicalDataTypeDeduced").Value = true;								
							break;
						// Linear applies only when N0 and N1 are both set and parse as floats in
						// en-US, N1 is non-zero, and the coded type is not CHAR, UCHAR, BOOLEAN,
						// BCD or AsciiString. Otherwise nothing is set and both flags keep their
						// values.
						case ECodedToPhysConversionType.Linear:
							// Deduce the physical value
							if ((parameter.GetParameter("N0").Value != null) &&
								(parameter.GetParameter("N1").Value != null) &&
								(double.TryParse(parameter.GetParameter("N0").Value.ToString(), NumberStyles.Float, formatProvider, out N0)) &&
								(double.TryParse(parameter.GetParameter("N1").Value.ToString(), NumberStyles.Float, formatProvider, out N1)) &&
								(!N1.Equals(0)) &&
								((EDataTypes)parameter.GetParameter("CodedDataType").Value!=EDataTypes.CHAR) &&
								((EDataTypes)parameter.GetParameter("CodedDataType").Value!=EDataTypes.UCHAR) &&
								((EDataTypes)parameter.GetParameter("CodedDataType").Value!=EDataTypes.BOOLEAN) &&
								((EDataTypes)parameter.GetParameter("CodedDataType").Value!=EDataTypes.BCD) &&
								((EDataTypes)parameter.GetParameter("CodedDataType").Value!=EDataTypes.AsciiString))
							{
								// Only the identity scaling keeps the coded type. N0=0 with N1=1
								// copies it, while N0=0 with N1=0.5, or N0=10 with N1=1, gives
								// NotApplicable.
								if ((N0 != 0) ||
									(N1 != 1))
								{
									parameter.GetParameter("PhysicalDataType").Value = EDataTypes.NotApplicable;
								}
								else
								{
									parameter.GetParameter("PhysicalDataType").Value = parameter.GetParameter("CodedDataType").Value;
								}
								// The Deduced flag marks the values that
								// ClearDeducedPhysicalDataTypes is allowed to reset later.
								parameter.GetParameter("IsPhysicalDataTypeUsable").Value = true;
								parameter.GetParameter("IsPhysicalDataTypeDeduced").Value = true;
							}
							break;
						default:
							break;
					}
				}
				// Runs for every ECU coding element, including those whose type was already set or
				// could not be deduced.
				DeducePhysicalMinMaxValues(parameter);
			}
		}

		/// <summary>
		/// Reverses DeducePhysicalDataTypes. Only types it deduced are reset to null, and types set
		/// elsewhere keep their value; min/max clearing runs for every element.
		/// </summary>
		public void ClearDeducedPhysicalDataTypes()
		{
			foreach (IElement parameter in m_ECUNetworkData.GetElements(EElementType.ECUCoding))
			{
				// The flag is unboxed directly, so each ECU coding element must hold a bool here;
				// a null value throws.
				if ((bool)parameter.GetParameter("IsPhysicalDataTypeDeduced").Value == true)
				{
					parameter.GetParameter("PhysicalDataType").Value = null;
					parameter.GetParameter("IsPhysicalDataTypeUsable").Value = false;
					parameter.GetParameter("IsPhysicalDataTypeDeduced").Value = false;
				}
				ClearDeducedPhysicalMinMaxValues(parameter);
			}
		}

		public void SetPayloadLengthManipulationProperty(string frameId, string portId)
		{
			SetPayloadLengthManipulationProperty(frameId, portId, false);
		}
		
		#endregion

		#region Internal

		/// <summary>
		/// Counts HIL frames of type Sync that have at least one HIL out-port parent. The frame
		/// loop runs over the whole node store once for each parent cluster that has a channel. For
		/// example, two such clusters and three matching frames give 6, and a node with no such
		/// cluster gives 0.
		/// </summary>
		internal uint GetNumberOfSyncFrames(string nodeId, bool silentMode)
		{
			uint numberOfSyncFrames = 0;

			if (!m_torneTecNodeData.ContainsElement(nodeId))
			{
				throw new ElementDoesNotExistException(nodeId);
			}
			IElement torneTecNode = (IElementSuperUser) m_torneTecNodeData.GetElement(nodeId);

			foreach (IElement cluster in torneTecNode.GetParents(EElementType.Cluster))
			{
				// Check if there is at least one FlexRay Channel in the cluster
				if (cluster.GetChilds(EElementType.Channel).Count > 0)
				{
					// Count all the frames the node sends in the cluster independently from the communication element(Signal Group)
					foreach (IElement frame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
					{
						// Because of the short-circuit, only frames with an out-port parent are
						// cast. A null FlexRayKeyFrameType on such a frame makes the enum unboxing
						// throw.
						if (frame.GetParents(EElementType.HILOutPort).Count > 0 && (EFlexRayKeySlotType)frame.GetParameter("FlexRayKeyFrameType").Value == EFlexRayKeySlotType.Sync)
							numberOfSyncFrames = numberOfSyncFrames + 1;
					}
				}
			}
			
			return numberOfSyncFrames;
		}

		/// <summary>
		/// Counts frames of type Startup in the same way as GetNumberOfSyncFrames; frames of type
		/// Sync are not included.
		/// </summary>
		internal uint GetNumberOfStartUpSyncFrames(string nodeId, bool silentMode)
		{
			uint numberOfStartUpSyncFrames = 0;

			if (!m_torneTecNodeData.ContainsElement(nodeId))
			{
				throw new ElementDoesNotExistException(nodeId);
			}
			IElement torneTecNode = (IElementSuperUser) m_torneTecNodeData.GetElement(nodeId);

			foreach (IElement cluster in torneTecNode.GetParents(EElementType.Cluster))
			{
				// Check if there is at least one FlexRay Channel in the cluster
				if (cluster.GetChilds(EElementType.Channel).Count > 0)
				{
					// Count all the frames the node sends in the cluster independently from the communication element(Signal Group)
					foreach (IElement frame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
					{
						if (frame.GetParents(EElementType.HILOutPort).Count > 0 && (EFlexRayKeySlotType)frame.GetParameter("FlexRayKeyFrameType").Value == EFlexRayKeySlotType.Startup)
							numberOfStartUpSyncFrames = numberOfStartUpSyncFrames + 1;
					}
				}		
			}
			
			return numberOfStartUpSyncFrames;
		}

		/// <summary>
		/// The final true passed to AssignSignalInstanceToConfiguration selects simulation, where
		/// AssignSignalToMonitoring passes false for the same call.
		/// </summary>
		internal void AssignSignalToSimulation(string nodeId, string signalInstanceId, string portId, bool silentMode)
		{
			// The checks assure the DataInDataStucture has all elements validated correctly
			// The call is always performed from a Facade(Public) Method, so the thrown exceptions inside can or cannot be
			// handled by the Facade method. That's the reason for the try catch.
			try
			{
				// A false answer becomes an ArgumentException, and exceptions thrown by the
				// checker itself pass through unchanged; in both cases nothing is assigned.
				if (!m_torneTecNodeConsistencyChecker.CanSignalBeSimulated(nodeId, signalInstanceId, portId, silentMode))
				{
					throw new ArgumentException("Incorrect signal".ToString(this.formatProvider));
				}
			}
			catch
			{
				throw;
			}

			AssignSignalInstanceToConfiguration(nodeId, signalInstanceId, portId, true);
		}
		
		/// <summary>
		/// Frame counterpart of AssignSignalToSimulation: it uses the frame check and passes true
		/// to AssignFrameToConfiguration.
		/// </summary>
		internal void AssignFrameToSimulation(string nodeId, string frameId, string portId, bool silentMode)
		{	
			// The checks assure the DataInDataStucture has all elements validated correctly
			// The call is always performed from a Facade(Public) Method, so the thrown exceptions inside can or cannot be
			// handled by the Facade method. That's the reason for the try catch.
			try
			{
				if (!m_torneTecNodeConsistencyChecker.CanFrameBeSimulated(nodeId, frameId, portId, silentMode))
				{
					throw new ArgumentException("Incorrect frame");
				}
			}
			catch
			{
				throw;
			}

			AssignFrameToConfiguration(nodeId, frameId, portId, true);
		}

		/// <summary>
		/// Differs from the simulation variant only in the checker call and the false passed when
		/// assigning.
		/// </summary>
		internal void AssignSignalToMonitoring(string nodeId, string signalInstanceId, string portId, bool silentMode)
		{
			// The checks assure the DataInDataStucture has all elements validated correctly
			// The call is always performed from a Facade(Public) Method, so the thrown exceptions inside can or cannot be
			// handled by the Facade method. That's the reason for the try catch.
			try
			{
				if (!m_torneTecNodeConsistencyChecker.CanSignalBeMonitored(nodeId, signalInstanceId, portId, silentMode))
				{
					throw new ArgumentException("Incorrect signal");
				}
			}
			catch
			{
				throw;
			}

			AssignSignalInstanceToConfiguration(nodeId, signalInstanceId, portId, false);
		}

		internal void AssignFrameToMonitoring(string nodeId, string frameId, string portId, bool silentMode)
		{
			// The checks assure the DataInDataStucture has all elements validated correctly
			// The call is always performed from a Facade(Public) Method, so the thrown exceptions inside can or cannot be
			// handled by the Facade method. That's the reason for the try catch.
			try
			{
				if (!m_torneTecNodeConsistencyChecker.CanFrameBeMonitored(nodeId, frameId, portId, silentMode))
				{
					throw new ArgumentException("Incorrect frame");
				}
			}
			catch
			{
				throw;
			}

			AssignFrameToConfiguration(nodeId, frameId, portId, false);		
		}

		/// <summary>
		/// Checks run in a fixed order: the node and signal instance must exist in the node store
		/// and the port in the network store, then their element types are checked, then the
		/// matching HIL port is found. The first failure throws, and nothing is removed. The port
		/// may be an in- or out-port, though the exception names OutPort.
		/// </summary>
		internal void RemoveSignalFromSimulation(string nodeId, string signalInstanceId, string portId, bool silentMode)
		{
			if (!m_torneTecNodeData.ContainsElement(nodeId))
			{
				throw new ElementDoesNotExistException(nodeId);
			}
			if (!m_torneTecNodeData.ContainsElement(signalInstanceId))
			{
				throw new ElementDoesNotExistException(signalInstanceId);
			}
			if (!m_ECUNetworkData.ContainsElement(portId))
			{
				throw new ElementDoesNotExistException(portId);
			}
			IElementSuperUser signalInstance = m_torneTecNodeData.GetElement(signalInstanceId);
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_torneTecNodeData.GetElement(nodeId), EElementType.ECU))
			{
				throw new IncorrectElementTypeException(m_torneTecNodeData.GetElement(nodeId).Id, EElementType.ECU);
			}
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(signalInstance, EElementType.HILSignalInstance))
			{
				throw new IncorrectElementTypeException(signalInstanceId, EElementType.HILSignalInstance);
			}
			if ((!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.OutPort)) &&
				(!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.InPort)))
			{
				throw new IncorrectElementTypeException(portId, EElementType.OutPort);
			}
			// Passing true asks for the simulation-side HIL port, while the monitoring removal
			// passes false; a null result becomes an ArgumentException carrying the port id.
			IElementSuperUser torneTecPort = m_torneTecNodeConsistencyChecker.DetermineHILPort(signalInstance, portId, true);
			if (torneTecPort == null)
			{
				throw new ArgumentException(portId);
			}
			// Removal goes ahead only if the found port is flagged as simulated; otherwise an
			// ArgumentException is thrown.
			bool isSimulated = (bool) torneTecPort.GetParameter("IsSimulated").Value;
			if (!isSimulated)
			{
				throw new ArgumentException("Incorrect signal".ToString(this.formatProvider));
			}

			RemoveSignalInstanceFromConfiguration(signalInstance, torneTecPort);
		}

		/// <summary>
		/// Same check sequence as RemoveSignalFromSimulation, with a HIL frame in place of the
		/// signal instance.
		/// </summary>
		internal void RemoveFrameFromSimulation(string nodeId, string frameId, string portId, bool silentMode)
		{
			if (!m_torneTecNodeData.ContainsElement(nodeId))
			{
				throw new ElementDoesNotExistException(nodeId);
			}
			if (!m_torneTecNodeData.ContainsElement(frameId))
			{
				throw new ElementDoesNotExistException(frameId);
			}
			if (!m_ECUNetworkData.ContainsElement(portId))
			{
				throw new ElementDoesNotExistException(portId);
			}
			IElementSuperUser frame = m_torneTecNodeData.GetElement(frameId);
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_torneTecNodeData.GetElement(nodeId), EElementType.ECU))
			{
				throw new IncorrectElementTypeException(m_torneTecNodeData.GetElement(nodeId).Id, EElementType.ECU);
			}
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(frame, EElementType.HILFrame))
			{
				throw new IncorrectElementTypeException(frameId, EElementType.HILFrame);
			}
			if ((!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.OutPort)) &&
				(!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.InPort)))
			{
				throw new IncorrectElementTypeException(portId, EElementType.OutPort);
			}
			IElementSuperUser torneTecPort = m_torneTecNodeConsistencyChecker.DetermineHILPort(frame, portId, true);
			if (torneTecPort == null)
			{
				throw new ArgumentException(portId);
			}
			bool isSimulated = (bool) torneTecPort.GetParameter("IsSimulated").Value;
			if (!isSimulated)
			{
				throw new ArgumentException("Incorrect frame".ToString(this.formatProvider));
			}

			RemoveFrameFromConfiguration(frame, torneTecPort);
		}

		/// <summary>
		/// Same checks as the simulation variant, but the port is looked up with false and must
		/// have IsMonitored set.
		/// </summary>
		internal void RemoveSignalFromMonitoring(string nodeId, string signalInstanceId, string portId, bool silentMode)
		{
			if (!m_torneTecNodeData.ContainsElement(nodeId))
			{
				throw new ElementDoesNotExistException(nodeId);
			}
			if (!m_torneTecNodeData.ContainsElement(signalInstanceId))
			{
				throw new ElementDoesNotExistException(signalInstanceId);
			}
			if (!m_ECUNetworkData.ContainsElement(portId))
			{
				throw new ElementDoesNotExistException(portId);
			}
			IElementSuperUser signalInstance = m_torneTecNodeData.GetElement(signalInstanceId);
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_torneTecNodeData.GetElement(nodeId), EElementType.ECU))
			{
				throw new IncorrectElementTypeException(m_torneTecNodeData.GetElement(nodeId).Id, EElementType.ECU);
			}
			if (!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(signalInstance, EElementType.HILSignalInstance))
			{
				throw new IncorrectElementTypeException(signalInstanceId, EElementType.HILSignalInstance);
			}
			if ((!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.OutPort)) &&
				(!m_torneTecNodeConsistencyChecker.IsReferencedECUElementOk(m_ECUNetworkData.GetElement(portId), EElementType.InPort)))
			{
				throw new IncorrectElementTypeException(portId, EElementType.OutPort);
			}
			IElementSuperUser torneTecPort = m_torneTecNodeConsistencyChecker.DetermineHILPort(signalInstance, portId, false);
			if (torneTecPort == null)
			{
				throw new ArgumentException(portId);
			}
			// IsMonitored must hold a bool; a null value makes the unboxing throw before the
			// check.
			bool isMonitored = (bool) torneTecPort.GetParameter("IsMonitored").Value;
			if (!isMonitored)
			{
				throw new ArgumentException("Incorrect signal".ToString(this.formatProvider));
			}

			RemoveSignalInstanceFromConfiguration(signalInstance,torneTecPort);	
		}

		#endregion

		#endregion		
	}
}
