// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The names of the element parameters, one enum per element kind; a member's name is the parameter name (use ToString()).
    /// </summary>
    public static class ParameterIdentifier
    {
        /// <summary>
        /// The parameters of a cluster.
        /// </summary>
        public enum ClusterParameterId
        {
            XCPMasterNodeId
        }

        /// <summary>
        /// The parameters of an ECU coding.
        /// </summary>
        public enum CodingParameterId
        {
            ArePhysicalMinMaxValuesDeduced,
            CodedBitLength,
            CodedMaxValue,
            CodedMaxValueIntervalType,
            CodedMinValue,
            CodedMinValueIntervalType,
            CodedToPhysConversionType,
            InvalidValueCorrectness,
            IsPhysicalDataTypeUsable,
            N0,
            N1,
            PhysicalMaxValue,
            PhysicalMaxValueIntervalType,
            PhysicalMinValue,
            PhysicalMinValueIntervalType
        }

        /// <summary>
        /// The parameters of an ECU signal.
        /// </summary>
        public enum ECUSignalParameterId
        {
            CodedDefaultValue
        }

        /// <summary>
        /// The parameters of an ECU frame (its channel timing).
        /// </summary>
        public enum FlexRayECUChannelFrameParameterId
        {
            BaseCycle,
            CycleRepetition,
            Offset
        }

        /// <summary>
        /// The parameters of an ECU frame.
        /// </summary>
        public enum FlexRayECUFrameParameterId
        {
            FrameContentType
        }

        /// <summary>
        /// The parameters of every element (or several kinds).
        /// </summary>
        public enum GenericParameterId
        {
            CCode,
            ShortName,
            TaskChainCounterValue
        }

        /// <summary>
        /// The parameters of a HIL task.
        /// </summary>
        public enum GenericTaskParameterId
        {
            BaseCycle,
            CycleRepetition,
            Offset,
            OffsetsVector,
            WCET
        }

        /// <summary>
        /// The parameters of a HIL frame.
        /// </summary>
        public enum HILFrameParameterId
        {
            ECUFrameRef,
            RXCRCAlgorithmId,
            RXCRCCalculationEnabled,
            RXRawDataSLGeneration,
            TXCRCAlgorithmId,
            TXCRCCalculationEnabled,
            TXRawDataSLGeneration
        }

        /// <summary>
        /// The parameters of a HIL port.
        /// </summary>
        public enum HILPortParameterId
        {
            ECUPortRef,
            IsSimulated,
            ReadStatusPort,
            SLBlockGeneration
        }

        /// <summary>
        /// The parameters of a HIL signal.
        /// </summary>
        public enum HILSignalParameterId
        {
            CodedDefaultValue,
            CodedInitialValue,
            ECUSignalRef,
            ValidityPort
        }

        /// <summary>
        /// The parameters of the HIL frame a receive port handles.
        /// </summary>
        public enum RXTaskParameterId
        {
            ECUFrameRef
        }

        /// <summary>
        /// The parameters of the HIL frame a transmit port handles.
        /// </summary>
        public enum TXTaskParameterId
        {
            ECUFrameRef
        }
    }
}
