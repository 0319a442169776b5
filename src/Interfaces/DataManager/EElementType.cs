// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The types of the elements of the data structures; one member per element class.
    /// </summary>
    public enum EElementType
    {
        Root,
        Cluster,
        Channel,
        ECU,
        CommunicationController,
        InPort,
        OutPort,
        ECUFrame,
        ECUFrameMultiplexer,
        ECUSubFrame,
        ECUSignal,
        ECUSignalInstance,
        ECUCoding,
        ECUCompuMethod,
        ECUCompuScale,
        ECUScaleConstraint,
        ECULPDU,
        ECUAbsolutelyScheduledTiming,
        ECUCyclicTiming,
        ECUEventControlledTiming,
        ECURequestControlledTiming,
        ECUDiagnosticAddress,
        HILApplicationTask,
        HILCommunicationTask,
        HILGroundStateTask,
        HILCCBuffer,
        HILFrame,
        HILInPort,
        HILOutPort,
        HILLPDU,
        HILSignal,
        HILSignalInstance
    }
}
