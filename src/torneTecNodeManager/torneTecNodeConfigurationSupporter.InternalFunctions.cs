using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using BaseItems = torneTec.FlexRayMM.DataManager.Interfaces;
using BaseItemsInternal = torneTec.FlexRayMM.DataManager.InternalData;
using torneTecConfigurationParameters = torneTec.FlexRayMM.DataManager.Interfaces.torneTecConfigurationParameters;
using InternalData = torneTec.FlexRayMM.DataManager.InternalData;
using ProjectManagerIF = torneTec.FlexRayMM.ProjectManager.Interfaces;
using MessageManagerIF = torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    internal partial class torneTecNodeConfigurationSupporter : BaseItems.IdSPACENodeConfigurationSupporter
    {
        #region Internal Functions

        /// <summary>
        /// Rebinds each Ref parameter of the node data to the element with the stored id in
        /// m_ECUNetworkData. The order is LPDUs, frames, signal instances, signals, in ports, then
        /// out ports. The first element that cannot be matched raises ElementDoesNotExistException,
        /// so references set before it stay set and all later ones stay unresolved. silentMode only
        /// suppresses the warning; the exception is raised either way.
        /// </summary>
        internal void RestoreReferencesBetweenDataStructures( bool silentMode )
        {
            // exist is set when the stored id is missing from the ECU network, or when the element
            // found there has a different short name. Every loop throws in the same pass that sets
            // it, so it is never true at the start of a pass and needs no reset.
            bool exist = false;
            
            //restore ECULPDURef references of the FlexRayPDUInstance objects
            foreach ( BaseItems.IElement FlexRayPDUInstance in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILLPDU ) )
            {
                string id = FlexRayPDUInstance.GetParameter( torneTecConfigurationParameters.Id.ECULPDUId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    exist = true;
                }
                else if ( !FlexRayPDUInstance.ShortName.Equals( m_ECUNetworkData.GetElement( id ).ShortName) )
                {
                    exist = true;
                }
                else
                    FlexRayPDUInstance.GetParameter( torneTecConfigurationParameters.Id.ECULPDURef ).Value = m_ECUNetworkData.GetElement( id );
                if ( exist )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_26, MessageManagerIF.MessagePriority.Warning, this, FlexRayPDUInstance.ShortName );
                    throw new BaseItems.ElementDoesNotExistException( id );
                }                
            }

            //restore ECUFrameRef references of the FlexRayFrameInstance objects
            foreach ( BaseItems.IElement FlexRayFrameInstance in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILFrame ) )
            {
                string id = FlexRayFrameInstance.GetParameter( torneTecConfigurationParameters.Id.ECUFrameId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    exist = true;
                }
                else if ( !FlexRayFrameInstance.ShortName.Equals( m_ECUNetworkData.GetElement( id ).ShortName ) )
                {
                    exist = true;
                }
                else
                    FlexRayFrameInstance.GetParameter( torneTecConfigurationParameters.Id.ECUFrameRef ).Value = m_ECUNetworkData.GetElement( id );
                if ( exist )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_26, MessageManagerIF.MessagePriority.Warning, this, FlexRayFrameInstance.ShortName );
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
            }
            
            //restore ECUSignalInstanceRef  references of the SignalInstance objects
            foreach ( BaseItems.IElement SignalInstance in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILSignalInstance ) )
            {
                string id = SignalInstance.GetParameter( torneTecConfigurationParameters.Id.ECUSignalInstanceId ).Value.ToString();
                // Signal instances are matched by id only; their short name is not compared.
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    if ( !silentMode )
                    {
                        // The warning names the owning HILSignal. When silentMode is false, an
                        // instance without a HILSignal parent makes the indexer throw instead.
                        BaseItems.IElement ECUSignal = SignalInstance.GetParents( BaseItems.EElementType.HILSignal )[0];
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_28, MessageManagerIF.MessagePriority.Warning, this, ECUSignal.ShortName );
                    }
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
                else
                    SignalInstance.GetParameter( torneTecConfigurationParameters.Id.ECUSignalInstanceRef ).Value = m_ECUNetworkData.GetElement( id );
            }
            
            //restore ECUSignalRef  references of the Signal objects
            foreach ( BaseItems.IElement Signal in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILSignal ) )
            {
                string id = Signal.GetParameter( torneTecConfigurationParameters.Id.ECUSignalId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    exist = true;
                }
                else if ( !Signal.ShortName.Equals( m_ECUNetworkData.GetElement( id ).ShortName ) )
                {
                    exist = true;
                }
                else
                    Signal.GetParameter( torneTecConfigurationParameters.Id.ECUSignalRef ).Value = m_ECUNetworkData.GetElement( id );
                if ( exist )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_27, MessageManagerIF.MessagePriority.Warning, this, Signal.ShortName );
                    throw new BaseItems.ElementDoesNotExistException( id );
                }

            }
            
			//restore ECUPortRef references  of the ECUPorts
            foreach ( BaseItems.IElement ECUPort in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILInPort ) )
            {
                // Ports carry two ids, one for the port and one for its ECU, and both must exist.
                // The warnings pass the id itself, not a short name.
                string id = ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUPortId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_30, MessageManagerIF.MessagePriority.Warning, this, id );                    
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
                else
                    ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUPortRef ).Value = m_ECUNetworkData.GetElement( id );
                // The port reference is already rebound here even if the ECU lookup below fails.
                id = ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_29, MessageManagerIF.MessagePriority.Warning, this, id );
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
                else
                    ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECURef ).Value = m_ECUNetworkData.GetElement( id );
            }

            //restore ECUPortRef references  of the ECUPorts
            foreach ( BaseItems.IElement ECUPort in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILOutPort ) )
            {
                string id = ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUPortId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_30, MessageManagerIF.MessagePriority.Warning, this, id );                    
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
                else
                    ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUPortRef ).Value = m_ECUNetworkData.GetElement( id );
                id = ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECUId ).Value.ToString();
                if ( !m_ECUNetworkData.ContainsElement( id ) )
                {
                    if ( !silentMode )
                        m_SendMessage( MessageManagerIF.MessageIDList.MessageType_29, MessageManagerIF.MessagePriority.Warning, this, id );
                    throw new BaseItems.ElementDoesNotExistException( id );
                }
                else
                    ECUPort.GetParameter( torneTecConfigurationParameters.Id.ECURef ).Value = m_ECUNetworkData.GetElement( id );
            }

        }

        /// <summary>
        /// For every HILFrame, marks payload length manipulation against its first HILInPort parent
        /// and its first HILOutPort parent. A frame with both gets two calls and a frame with
        /// neither gets none, while further ports of the same type are not visited. parent and
        /// grandParent are reset per frame, so a port found for one frame is never applied to the
        /// next.
        /// </summary>
        internal void UpdateFramePayloadLengthManipulationProperty( bool silentMode )
        {
            BaseItems.IElement parent = null;
            BaseItems.IElement grandParent = null;
            foreach ( BaseItemsInternal.Interfaces.IElementSuperUser HILFrame in m_torneTecNodeData.GetElements( BaseItems.EElementType.HILFrame ) )
            {
                parent = null;
                grandParent = null;
                if ( HILFrame.GetParents( BaseItems.EElementType.HILInPort ).Count > 0 )
                    parent = HILFrame.GetParents( BaseItems.EElementType.HILInPort )[0];
                if ( HILFrame.GetParents( BaseItems.EElementType.HILOutPort ).Count > 0 )
                    grandParent = HILFrame.GetParents( BaseItems.EElementType.HILOutPort )[0];

                if ( parent != null )
                    SetPayloadLengthManipulationProperty( HILFrame.Id, parent.Id, true );
                if ( grandParent != null )
                    SetPayloadLengthManipulationProperty( HILFrame.Id, grandParent.Id, true );
            }
        }

        /// <summary>
        /// Only the first HILGroundStateTask child is used. WCET is recomputed before the timing
        /// check so the check sees the updated value. A node without such a task returns false, the
        /// same result as an invalid timing.
        /// </summary>
        private bool RecalculateAndCheckTimingGSTWCET( BaseItems.IElement HILNode )
        {
            bool status = false;
            if ( HILNode.GetChilds( BaseItems.EElementType.HILGroundStateTask ).Count > 0 )
            {
                BaseItems.IElement CommunicationControllerTiming = HILNode.GetChilds( BaseItems.EElementType.HILGroundStateTask )[0];
                RecalculateWCET( CommunicationControllerTiming.Id, true );
                status = m_torneTecNodeConsistencyChecker.IsTaskTimingValid( CommunicationControllerTiming.Id, false, true );
            }
            return status;
        }

        /// <param name="HILFrame"></param>
        /// <returns>True if the frame is connected  with a HIl task</returns>
        private bool IsFrameAnInputAndConnectedWithTask( BaseItems.IElement HILFrame )
        {
            // Becomes true as soon as one HILInPort parent of the frame has a HILCommunicationTask
            // parent. Output ports are never considered.
            bool bStatus = false;
            foreach ( BaseItems.IElement parent in HILFrame.GetParents( BaseItems.EElementType.HILInPort ) )
            {
                if ( parent.GetParents( BaseItems.EElementType.HILCommunicationTask ).Count > 0 )
                {
                    bStatus = true;
                    break;
                }
            }
            return bStatus;            
        }

        /// <param name="torneTecNode">Reference to the data structure that will be created</param>
        /// <param name="ECUNetwork">Reference to the data structure of the ECU Network</param>
        private void CreatedSPACENodeGerm( ref BaseItemsInternal.Interfaces.IDataStructureSuperUser torneTecNode,
                                           BaseItemsInternal.Interfaces.IDataStructureSuperUser ECUNetwork )
        {
            //Root element of the torneTec Node
            BaseItemsInternal.Interfaces.IElementSuperUser torneTecRoot = torneTecNode.GetRootElement();
            // ECU Network Root Element
            BaseItemsInternal.Interfaces.IElementSuperUser FibexRoot = m_ECUNetworkData.GetRootElement();

            //Create TORNETECCluster element and connect to the root
            BaseItemsInternal.Interfaces.IElementSuperUser TORNETECCluster = torneTecNode.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.Cluster );
            // The cluster and node elements get fixed short names and fresh GUIDs, so every call
            // produces new ids. The root also records the version of the executing assembly.
            TORNETECCluster.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = "torneTecCluster";
            torneTecNode.ConnectElements( torneTecRoot.Id, TORNETECCluster.Id );
            //Set the torneTec dataManger Version number
            torneTecRoot.GetParameter( BaseItems.torneTecConfigurationParameters.Id.DataManagerAssemblyVersion ).Value = Assembly.GetExecutingAssembly().GetName().Version;

            //Create torneTecNode element as child of TORNETECCluster element
            BaseItemsInternal.Interfaces.IElementSuperUser torneTecNodeElement = torneTecNode.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.ECU );
            torneTecNodeElement.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = "torneTecNode";
            // The node element has the ECU type, like the copied ECUs, and is connected before
            // them. CanGSTBeCreated takes the first ECU element of the structure as the HIL node.
            torneTecNode.ConnectElements( TORNETECCluster.Id, torneTecNodeElement.Id );

            //Set the cluster attributes
            foreach ( BaseItems.IParameter FibexClusterParameter in FibexRoot.GetChilds( BaseItems.EElementType.Cluster )[0].GetParameters().Values )
                TORNETECCluster.GetParameter( FibexClusterParameter.Id ).Value = FibexClusterParameter.Value;

            //Copy ECU from the loaded fibex to the new GST element
            foreach ( BaseItems.IElement ECU in FibexRoot.GetChilds( BaseItems.EElementType.Cluster )[0].GetChilds( BaseItems.EElementType.ECU ) )
            {
                //Create new ECU element and copy the attributes
                BaseItemsInternal.Interfaces.IElementSuperUser ECUElement = torneTecNode.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.ECU );
                // Parameters are copied by id, so every parameter id of the network element must
                // also exist on the new element. The copies get new GUIDs, so their ids differ
                // from the network ids. Only the first cluster of the ECU network is read, and the
                // network root must have at least one.
                foreach ( BaseItems.IParameter ECUParameter in ECU.GetParameters().Values )
                    ECUElement.GetParameter( ECUParameter.Id ).Value = ECUParameter.Value;

                //Connect the new ECU element to the element data structure
                torneTecNode.ConnectElements( TORNETECCluster.Id, ECUElement.Id );
            }

            //Copy the channels from the loaded fibex: the CCs of the node are connected to them
            foreach ( BaseItems.IElement Channel in FibexRoot.GetChilds( BaseItems.EElementType.Cluster )[0].GetChilds( BaseItems.EElementType.Channel ) )
            {
                BaseItemsInternal.Interfaces.IElementSuperUser ChannelElement = torneTecNode.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.Channel );
                foreach ( BaseItems.IParameter ChannelParameter in Channel.GetParameters().Values )
                    ChannelElement.GetParameter( ChannelParameter.Id ).Value = ChannelParameter.Value;
                torneTecNode.ConnectElements( TORNETECCluster.Id, ChannelElement.Id );
            }

            // Must run after the cluster parameters are copied, because a missing gdBit is derived
            // from the copied Speed as gdBit = 1 / Speed. For example, Speed 10000000.0 gives
            // 1E-07. Speed has to be stored as a boxed double for the unboxing cast to succeed. A
            // Speed of 0 gives positive infinity, not an exception.
            CalculateMissingParameters( TORNETECCluster );
        }
        
        /// <summary>
        /// Calculates the parameters that are missing after loading a Fibex file
        /// </summary>
        /// <param name="cluster">The Cluster being verified for consistency</param>
        private void CalculateMissingParameters( BaseItemsInternal.Interfaces.IElementSuperUser cluster )
        {
            // compute the gdBit if missing
            if ( cluster.GetParameter( BaseItems.torneTecConfigurationParameters.Id.gdBit ).Value == null )
                cluster.GetParameter( BaseItems.torneTecConfigurationParameters.Id.gdBit ).Value = ((UInt64)1 / (double)cluster.GetParameter( BaseItems.torneTecConfigurationParameters.Id.Speed ).Value);
            
        }

        ///<summary>
        ///Creates a GST for all DUT ECU used in the not-simulated ECU and determines if the 
        ///not-simulated ECU calculated slot IDs can be transmitted by the GST card or not
        ///</summary>
        ///<param name="boardType">The board type to create HIL Node</param>
        ///<returns>True if all calculated slot IDs can be transmitted by one GST in the torneTec system topology
        ///False in other case.
        ///</returns>    
        private bool CanGSTBeCreated( BaseItems.ESupportedBoardType boardType )
        {
            // Builds a complete node in a temporary structure and points this class and the
            // consistency checker at it. It then tries CreateGST with the given board type, points
            // both back at the previous data and clears the temporary structure, so the current
            // node data is left unchanged.
            bool CanBeTransmitted = true;
            BaseItemsInternal.Interfaces.IDataStructureSuperUser OldData = m_torneTecNodeData;
            BaseItemsInternal.Interfaces.IDataStructureSuperUser TempData = new InternalData.DataStructure( BaseItemsInternal.EDataStructureType.torneTecNode, m_SendMessage );
            CreatedSPACENodeGerm( ref TempData, m_ECUNetworkData );
            m_torneTecNodeConsistencyChecker.SetDataStructuresReferences( m_ECUNetworkData, TempData );
            SetDataStructuresReferences( m_ECUNetworkData, TempData );
            // The lookup goes through m_torneTecNodeData, so it must stay after the two reference
            // swaps above. The board type is set only on the temporary node.
            BaseItems.IElement HILNode = m_torneTecNodeData.GetElements( BaseItems.EElementType.ECU )[0];
            HILNode.GetParameter( BaseItems.torneTecConfigurationParameters.Id.BoardType ).Value = boardType;
            if ( !CreateGST( HILNode ) )
            {
                //Frame does not fit in the GST. The number of input frames exceeds the available resources or
                //The output frames overlap which is not allowed
                CanBeTransmitted = false;
            }
            // Both references must point back at the previous data before the temporary structure
            // is cleared.
            m_torneTecNodeConsistencyChecker.SetDataStructuresReferences( m_ECUNetworkData, OldData );
            SetDataStructuresReferences( m_ECUNetworkData, OldData );

            //delete the temp data structure
            TempData.Clear();
            return CanBeTransmitted;            
        }

        /// <summary>
        /// Imports one network signal instance into the node under nodeId and returns the new HIL
        /// port. A new port with a fresh GUID is created on every call, even for an ECU port
        /// already used. Frames, LPDUs, signals and signal instances are created only once and
        /// reused afterwards. The signal instance must have an ECUSignal and an ECUFrame parent,
        /// and the ECU port an ECU parent, or the [0] indexers throw.
        /// </summary>
        private BaseItemsInternal.Interfaces.IElementSuperUser AssignSignalInstanceToConfiguration( string nodeId,
                                                                                                   string signalInstanceId,
                                                                                                   string ECUPortId,
                                                                                                   bool IsSimulated )
        {
            BaseItemsInternal.Interfaces.IElementSuperUser HILPort, ECUSignalInstance, ECUSignal, ECUFrame, ECUPort, ECUSignalInBD, HILFrame;
            IList<BaseItemsInternal.Interfaces.IElementSuperUser> ECUFramesInBD = new List<BaseItemsInternal.Interfaces.IElementSuperUser>();

            //Get the different elements            
            ECUSignalInstance = m_ECUNetworkData.GetElement( signalInstanceId );            
            ECUSignal = (BaseItemsInternal.Interfaces.IElementSuperUser) ECUSignalInstance.GetParents( BaseItems.EElementType.ECUSignal )[0];
            ECUFrame = (BaseItemsInternal.Interfaces.IElementSuperUser) ECUSignalInstance.GetParents( BaseItems.EElementType.ECUFrame )[0];
            ECUPort = m_ECUNetworkData.GetElement( ECUPortId );
                                    
            //If the port is a consumer an it is not simulated it must be a monitored port
            if ( ECUPort.Type == BaseItems.EElementType.InPort || !IsSimulated )
                HILPort = m_torneTecNodeData.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.HILInPort );                
            else
                HILPort = m_torneTecNodeData.CreateElement( Guid.NewGuid().ToString(), BaseItems.EElementType.HILOutPort );
            

            //Set HIL Port parameters
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUPortId ).Value = ECUPort.Id;
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUPortRef ).Value = ECUPort;
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUId ).Value = ECUPort.GetParents( BaseItems.EElementType.ECU )[0].Id;
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECURef ).Value = ECUPort.GetParents( BaseItems.EElementType.ECU )[0];
            // A port becomes a HILOutPort only when it is simulated and the ECU port is not an
            // InPort; every monitored port is a HILInPort. IsSimulated and IsMonitored are always
            // set to opposite values.
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.IsSimulated ).Value = IsSimulated;
            HILPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.IsMonitored ).Value = !IsSimulated;
            m_torneTecNodeData.ConnectElements( nodeId, HILPort.Id );
            SetInitialHILPortParameters( ECUFrame, HILPort );
            
            //Check if the Signal Instance and the ECU Signal belong to data manager
            //If yes, connects the GST Port and the GST Frame with the signal, else
            //Create the signal and connect to the GST Port and the GST Frame
            if ( !m_torneTecNodeData.ContainsElement( ECUSignalInstance.Id ) )
            {
                //Create both, the signal and signal instance
                ECUSignalInBD = m_torneTecNodeData.CreateElement( signalInstanceId, BaseItems.EElementType.HILSignalInstance );
                // HIL signal instances, frames, LPDUs and signals take the id of their network
                // counterpart. That is why ContainsElement and GetElement with network ids can
                // find them. It is also why the ConnectElements calls below, which pass
                // ECUSignalInstance.Id, reach the HIL instance rather than the network one.
                ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = ECUSignalInstance.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value;
                ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUSignalInstanceId ).Value = ECUSignalInstance.Id;
                ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUSignalInstanceRef ).Value = ECUSignalInstance;
                
                //Check if the frame that belongs to the signal instance has been already created in the
                //Data Manager, If not it creates the frame and all it's parents and connects the signal                
                if ( !m_torneTecNodeData.ContainsElement( ECUFrame.Id ) )
                {
                    //Check if the ports that the frame is associated with are simulated or monitored                
                    BaseItems.EFlexRayKeySlotType flexRayKeySlotType = BaseItems.EFlexRayKeySlotType.Null;
                    bool isHILFramePremadeCopy = false;
                    // Looks for a frame already placed on an output port of this node with the
                    // same slot id. If one is found, the new frame and its new LPDUs copy its
                    // FlexRayKeyFrameType instead of deriving one with ConfigureFlexRayPDUType.
                    foreach ( BaseItems.IElement HILPortForFrame in m_torneTecNodeData.GetElement( nodeId ).GetChilds( BaseItems.EElementType.HILOutPort ) )
                    {
                        foreach ( BaseItems.IElement HILFrameFoundForPort in HILPortForFrame.GetChilds( BaseItems.EElementType.HILFrame ) )
                        {
                            BaseItems.IElement originalFrameForHILFrame = (BaseItems.IElement) HILFrameFoundForPort.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUFrameRef ).Value;
                            // Slot ids are compared through ToString, so values of different types
                            // with the same text, such as 5 and "5", count as equal.
                            if ( ((Object) ( ECUFrame.GetParameter(
                                BaseItems.torneTecConfigurationParameters.Id.SlotId ).Value )).ToString().CompareTo(
                                    ((Object) ( originalFrameForHILFrame.GetParameter(
                                    BaseItems.torneTecConfigurationParameters.Id.SlotId ).Value )).ToString() ) == 0 )
                            {
                                //This is basically saying that the required frame exists already but has a simulate signal that will switch to message disconnected
                                isHILFramePremadeCopy = true;
                                flexRayKeySlotType = (BaseItems.EFlexRayKeySlotType) HILFrameFoundForPort.GetParameter(
                                                     BaseItems.torneTecConfigurationParameters.Id.FlexRayKeyFrameType ).Value;
                                break;
                            }
                        }
                    }

                    //Create the frame parameters                    
                    HILFrame = m_torneTecNodeData.CreateElement( ECUFrame.Id, BaseItems.EElementType.HILFrame );
                    HILFrame.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = ECUFrame.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value;
                    HILFrame.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUFrameId ).Value = ECUFrame.Id;
                    HILFrame.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUFrameRef ).Value = ECUFrame;
                    if ( isHILFramePremadeCopy )
                        HILFrame.GetParameter( BaseItems.torneTecConfigurationParameters.Id.FlexRayKeyFrameType ).Value = flexRayKeySlotType;
                    else
                        ConfigureFlexRayPDUType( ECUFrame, HILFrame );
                    
                    //Check if the parents PDU exist, If not create and connect the frame, If yes
                    //just connect the frame
                    foreach ( BaseItems.IElement ECUFramePDU in ECUFrame.GetParents( BaseItems.EElementType.ECULPDU ) )
                    {
                        // An LPDU already present is reused. Only newly created LPDUs get a key
                        // frame type here; an existing one keeps the type it had.
                        if ( !m_torneTecNodeData.ContainsElement( ECUFramePDU.Id ) )
                        {
                            //Create and connect the parent
                            BaseItemsInternal.Interfaces.IElementSuperUser HILFrameParent = m_torneTecNodeData.CreateElement( ECUFramePDU.Id, BaseItems.EElementType.HILLPDU );
                            HILFrameParent.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = ECUFramePDU.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value;
                            HILFrameParent.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECULPDUId ).Value = ECUFramePDU.Id;
                            HILFrameParent.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECULPDURef ).Value = ECUFramePDU;
                            //If ECU frame in the network was created as simulated this PDU should be simulated as well
                            if ( !isHILFramePremadeCopy )
                                ConfigureFlexRayPDUType( ECUFrame, HILFrameParent );
                            else                                
                                HILFrameParent.GetParameter( BaseItems.torneTecConfigurationParameters.Id.FlexRayKeyFrameType ).Value = flexRayKeySlotType;
                            ECUFramesInBD.Add( m_torneTecNodeData.GetElement( HILFrameParent.Id ) );
                                
                        }
                        else
                        {
                            //Just connect the frame
                            ECUFramesInBD.Add( m_torneTecNodeData.GetElement( ECUFramePDU.Id ) );
                        }
                    }

                    //Connect the GST Frame with all the PDU elements
                    foreach ( BaseItems.IElement PDUElement in ECUFramesInBD )                    
                        m_torneTecNodeData.ConnectElements( PDUElement.Id, HILFrame.Id );
                    // Frame parameters are set only when the frame is created, after it has been
                    // connected to all its LPDUs.
                    SetInitialFrameParameters( HILFrame, HILPort, IsSimulated, 0 ); // sets propertied of the frame        
                }
                else
                {
                    //The frame and all it's parents have been already imported, just connect the signal
                    HILFrame = m_torneTecNodeData.GetElement( ECUFrame.Id );
                }

                //GST Frame is now created and the parent PDUs as well
                //Connect GST signal with GST Frame                                
                m_torneTecNodeData.ConnectElements( HILFrame.Id, ECUSignalInBD.Id );

                //Check if the signal already exists in the Data Manager, If yes just connect , else create 
                //and connect the signal
                if ( !m_torneTecNodeData.ContainsElement( ECUSignal.Id ) )
                {
                    //Create and connect the signal to the IL Frame
                    ECUSignalInBD = m_torneTecNodeData.CreateElement( ECUSignal.Id, BaseItems.EElementType.HILSignal );
                    // From here on ECUSignalInBD holds the signal. The instance it held before was
                    // connected to the frame just above, and that connection must stay ahead of
                    // this reassignment.
                    ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value = ECUSignal.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ShortName ).Value;
                    ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUSignalId ).Value = ECUSignal.Id;
                    ECUSignalInBD.GetParameter( BaseItems.torneTecConfigurationParameters.Id.ECUSignalRef ).Value = ECUSignal;
                    SetInitialSignalParameters( ECUFrame, ECUSignalInBD, true );

                }
                else
                {
                    // The last argument tells SetInitialSignalParameters whether the signal was
                    // just created.
                    ECUSignalInBD = m_torneTecNodeData.GetElement( ECUSignal.Id );
                    SetInitialSignalParameters( ECUFrame, ECUSignalInBD, false );
                }
                //Connect signal instance to signal
                m_torneTecNodeData.ConnectElements( ECUSignalInBD.Id, ECUSignalInstance.Id );
            }
            else
            {
                // Signal instance already exists in data Manager, just get from there
                ECUSignalInstance = m_torneTecNodeData.GetElement( ECUSignalInstance.Id );
            }

            //Connect Port with signal            
            m_torneTecNodeData.ConnectElements( HILPort.Id, ECUSignalInstance.Id );

            // Connect Port with Frame
            HILFrame = m_torneTecNodeData.GetElement( ECUFrame.Id );

            // Connect the port with the frame
            m_torneTecNodeData.ConnectElements( HILPort.Id, HILFrame.Id );

            // Connect the port with the parents
            BaseItemsInternal.Interfaces.IElementSuperUser HILFramePDU;
            // Every LPDU parent of the network frame must have a HIL counterpart at this point.
            // When the frame was imported by an earlier call, this relies on that call having
            // created them.
            foreach ( BaseItems.IElement ECUFramePDU in ECUFrame.GetParents( BaseItems.EElementType.ECULPDU ) )
            {
                HILFramePDU = m_torneTecNodeData.GetElement( ECUFramePDU.Id );
                m_torneTecNodeData.ConnectElements( HILPort.Id, HILFramePDU.Id );
            }
            
            //Once all HIL elements are created, corresponding PDUs, frames and ports, set flags that requires info from these elements.
            HILFrame = m_torneTecNodeData.GetElement( ECUFrame.Id );
            SetPayloadLengthManipulationProperty( HILFrame.Id, HILPort.Id, true );            
                                                                                      
            return HILPort;
        }
        
        #endregion Internal Functions
    }
} // namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
