// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The communication controllers of the torneTec node: the board options and the CC chips.
    /// </summary>
    public enum ESupportedCCType
    {
        /// <summary>
        /// No CC chosen.
        /// </summary>
        type_None,

        /// <summary>
        /// No FlexRay CC.
        /// </summary>
        No,

        /// <summary>
        /// The DS2210 with 4 FlexRay channels.
        /// </summary>
        DS2210_FLEXRAY_4CHN,

        /// <summary>
        /// The DS2210 with 8 FlexRay channels.
        /// </summary>
        DS2210_FLEXRAY_8CHN,

        /// <summary>
        /// The DS2210 with 12 FlexRay channels.
        /// </summary>
        DS2210_FLEXRAY_12CHN,

        /// <summary>
        /// A FlexRay protocol 2.1 CC, default settings.
        /// </summary>
        FlexRay_CC_V2_1Default,

        /// <summary>
        /// A FlexRay protocol 2.1 CC, LS entry prototype.
        /// </summary>
        FlexRay_CC_V2_1LSEntryPrototype,

        /// <summary>
        /// A FlexRay protocol 2.1 CC.
        /// </summary>
        FlexRay_CC_V2_1,

        /// <summary>
        /// Freescale MFR4200.
        /// </summary>
        MFR4200,

        /// <summary>
        /// Freescale MFR4300.
        /// </summary>
        MFR4300,

        /// <summary>
        /// Freescale MFR4302.
        /// </summary>
        MFR4302,

        /// <summary>
        /// Freescale PFR4310.
        /// </summary>
        PFR4310,

        /// <summary>
        /// The MFR4300 in the FPGA, version 1.1.
        /// </summary>
        FPGAv11,

        /// <summary>
        /// Bosch E-Ray.
        /// </summary>
        ERay,

        /// <summary>
        /// The DS4340 FlexRay module.
        /// </summary>
        DS4340
    }
}
