namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX {
    /// <summary>
    /// Represents all types of FIBEX nodes
    /// </summary>
    internal enum EFIBEXNodeType {
        /// <summary>
        /// Later members count up from zero, so inserting one renumbers those after.
        /// </summary>
        FrameTriggering = 0,
        Signal,
        SubFrame,
        Coding,
        Unit,
        SignalInstance,
        SignalGroup,
        Frame,
        FunctionInputPort
    }
}
