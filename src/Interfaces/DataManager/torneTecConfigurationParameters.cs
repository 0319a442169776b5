// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The names of the parameters of the torneTec node configuration (the names the element classes create).
    /// </summary>
    public static class torneTecConfigurationParameters
    {
        /// <summary>
        /// The parameter names, for GetParameter.
        /// </summary>
        public static class Id
        {
            public const string BoardType = "BoardType";
            public const string DataManagerAssemblyVersion = "DataManagerAssemblyVersion";
            public const string ECUFrameId = "ECUFrameId";
            public const string ECUFrameRef = "ECUFrameRef";
            public const string ECUId = "ECUId";
            public const string ECULPDUId = "ECULPDUId";
            public const string ECULPDURef = "ECULPDURef";
            public const string ECUPortId = "ECUPortId";
            public const string ECUPortRef = "ECUPortRef";
            public const string ECURef = "ECURef";
            public const string ECUSignalId = "ECUSignalId";
            public const string ECUSignalInstanceId = "ECUSignalInstanceId";
            public const string ECUSignalInstanceRef = "ECUSignalInstanceRef";
            public const string ECUSignalRef = "ECUSignalRef";
            public const string FlexRayKeyFrameType = "FlexRayKeyFrameType";
            public const string gdBit = "gdBit";
            public const string IsMonitored = "IsMonitored";
            public const string IsSimulated = "IsSimulated";
            public const string ShortName = "ShortName";
            public const string SlotId = "SlotId";
            public const string Speed = "Speed";
        }
    }
}
