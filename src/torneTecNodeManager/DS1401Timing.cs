using System;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    using DataManager = torneTec.FlexRayMM.DataManager;

    /// <summary>
    /// Timing values looked up by IO board and communication controller, in µs where the field
    /// comments say so. Only ds1507 has its own tables. Every lookup method returns the ds1507
    /// MFR4200 value for any other board and for any controller type that has no case of its own,
    /// so no combination fails or throws. A controller added to the enum needs a case in all eight
    /// methods; without one it gets the MFR4200 numbers and nothing reports it.
    /// </summary>
    internal static class DS1401Timing
    {
        /// <summary>
        /// These values do not depend on board or controller and have no lookup method, so callers
        /// read them directly. They are public and not readonly, so a value assigned at run time is
        /// what every later reader in the process sees.
        /// </summary>
        public static int FreeSpaceBeforeCycleEnd = 36;
        public static int InterruptsServiceTime = 10;
        public static int InitialGSTWCET = 62;
        public static double HardwareRelatedScaleProTask = 0.832;
        /// <summary>
        /// This value is a double, unlike the integer values around it, so a fractional value can
        /// be assigned.
        /// </summary>
        public static double FreeSpaceAfterCycleStartFactor = 8;
        public static int InitialCOMWCET = 8;

        /// <summary>
        /// Signal and frame pack/unpack values are shared by all boards and controllers. Dynamic TX
        /// and RX pack overheads are both 0.525 but sit in separate fields, so one can change
        /// without the other.
        /// </summary>
        public static double RXSignalFactor = 0.0966;
        public static double RXSignalOffset = 0.05658;
        public static double TXSignalFactor = 0.0588;
        public static double TXSignalOffset = 0.09856;
        /// <summary>
        /// The static TX and RX pack overheads differ, 0.5 against 0.66, so the direction of the
        /// frame matters when choosing one.
        /// </summary>
        public static double StaticTXFramePackOverhead = 0.5;
        public static double StaticRXFrameUnpackOverhead = 0.66;
        public static double DynamicTXFramePackOverhead = 0.525;
        public static double DynamicRXFrameUnpackOverhead = 0.525;

        #region 16 bit access

        /// <summary>
        /// BlockTX16bitAccessTimeFactor (with MFR 4200 controller) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds1507_MFR4200 = 0.60591076;

        /// <summary>
        /// BlockTX16bitAccessTimeOffset (with MFR 4200 controller) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeOffset_ds1507_MFR4200 = 0.457498437;

        /// <summary>
        /// BlockRX16bitAccessTimeFactor (with MFR 4200 controller) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeFactor_ds1507_MFR4200 = 0.87936044;
        /// <summary>
        /// BlockRX16bitAccessTimeOffset (with MFR 4200 controller) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeOffset_ds1507_MFR4200 = 0.540782301;
        #endregion
        #region MFR 4200
        /// <summary>
        /// Overhead for a static TX frame on RTI, in µs
        /// </summary>
        private static double StaticTXFrameOverhead_ds1507_MFR4200 = 8.141724738;
        /// <summary>
        /// Overhead for a static RX frame on RTI, in µs
        /// </summary>
        private static double StaticRXFrameOverhead_ds1507_MFR4200 = 7.086193338;
        /// <summary>
        /// Overhead for a dynamic TX frame on RTI, in µs.
        /// </summary>
        private static double DynamicTXFrameOverhead_ds1507_MFR4200 = 10.95540272;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI, in µs. Consideration of
        /// variable length is not supported
        /// </summary>
        private static double DynamicRXFrameOverhead_ds1507_MFR4200 = 7.086193338;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI, in µs. With consideration of
        /// variable length.
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds1507_MFR4200 = 8.411809938;
        /// <summary>
        /// Overhead for a RTI static TX frame with XCP payload, in µs
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds1507_MFR4200 = 8.141724738;
        /// <summary>
        /// Overhead for a RTI static RX frame with XCP payload, in µs
        /// </summary>
        private static double StaticRX_XCP_FrameOverhead_ds1507_MFR4200 = 7.086193338;
        /// <summary>
        /// Overhead for a RTI dynamic TX frame with XCP payload, in µs
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds1507_MFR4200 = 13.7467176;
        /// <summary>
        /// Overhead for a RTI dynamic RX frame with XCP payload, in µs
        /// </summary>
        private static double DynamicRX_XCP_FrameOverhead_ds1507_MFR4200 = 8.411809938;
        #endregion

        #region 16 bit access


        /// <summary>
        /// BlockTX16bitAccessTimeFactor (with Vetronix controller configured as MFR 4200) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds1507_ds4340 = 0.4724986;
        /// <summary>
        /// BlockTX16bitAccessTimeOffset (with Vetronix controller configured as MFR 4200) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeOffset_ds1507_ds4340 = 0.529958072;
        /// <summary>
        /// BlockRX16bitAccessTimeFactor (with Vetronix controller configured as MFR 4200) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeFactor_ds1507_ds4340 = 0.65099916;
        /// <summary>
        /// BlockRX16bitAccessTimeOffset (with Vetronix controller configured as MFR 4200) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeOffset_ds1507_ds4340 = 0.540763843;
        #endregion
        #region Vetronix controller configured as MFR 4200
        /// <summary>
        /// Overhead for a static TX frame on RTI (with an Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double StaticTXFrameOverhead_ds1507_ds4340 = 7.213284915;
        /// <summary>
        /// Overhead for a static RX frame on RTI (with an Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double StaticRXFrameOverhead_ds1507_ds4340 = 8.326293315;
        /// <summary>
        /// Overhead for a dynamic TX frame on RTI (with Vetronix controller configured as MFR 4200), in µs.
        /// </summary>
        private static double DynamicTXFrameOverhead_ds1507_ds4340 = 7.98112854;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (with Vetronix controller configured as MFR 4200), in µs.
        /// Consideration of variable length is not supported
        /// </summary>
        private static double DynamicRXFrameOverhead_ds1507_ds4340 = 8.326293315;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (with Vetronix controller configured as MFR 4200), in µs.
        /// With consideration of variable length.
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds1507_ds4340 = 9.439301715;
        /// <summary>
        /// Overhead for a RTI static TX frame with XCP payload (with Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds1507_ds4340 = 7.213284915;
        /// <summary>
        /// Overhead for a RTI static RX frame with XCP payload (with Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double StaticRX_XCP_FrameOverhead_ds1507_ds4340 = 8.326293315;
        /// <summary>
        /// Overhead for a RTI dynamic TX frame with XCP payload (with Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds1507_ds4340 = 14.1541512;
        /// <summary>
        /// Overhead for a RTI dynamic RX frame with XCP payload (with Vetronix controller configured as MFR 4200), in µs
        /// </summary>
        private static double DynamicRX_XCP_FrameOverhead_ds1507_ds4340 = 9.439301715;
        #endregion
        #region 16 bit access


        /// <summary>
        /// BlockTX16bitAccessTimeFactor (with Vetronix FPGA v1.1) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds1507_FPGAv11 = 0.592;
        /// <summary>
        /// BlockTX16bitAccessTimeOffset (with Vetronix FPGA v1.1) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeOffset_ds1507_FPGAv11 = 0.648;
        /// <summary>
        /// BlockRX16bitAccessTimeFactor (with Vetronix FPGA v1.1) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeFactor_ds1507_FPGAv11 = 0.84;
        /// <summary>
        /// BlockRX16bitAccessTimeOffset (with Vetronix FPGA 1.1) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeOffset_ds1507_FPGAv11 = 0.72;
        #endregion
        #region Vetronix FPGA v1.1
        /// <summary>
        /// Overhead for a static TX frame on RTI (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double StaticTXFrameOverhead_ds1507_FPGAv11 = 7.7868;
        /// <summary>
        /// Overhead for a static RX frame on RTI (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double StaticRXFrameOverhead_ds1507_FPGAv11 = 9.2288;
        /// <summary>
        /// Overhead for a dynamic TX frame on RTI (with Vetronix FPGA 1.1), in µs.
        /// </summary>
        private static double DynamicTXFrameOverhead_ds1507_FPGAv11 = 10.15168;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (with Vetronix FPGA 1.1), in µs.
        /// Consideration of variable length is not supported
        /// </summary>
        private static double DynamicRXFrameOverhead_ds1507_FPGAv11 = 9.2288;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (with Vetronix FPGA 1.1), in µs.
        /// With consideration of variable length.
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds1507_FPGAv11 = 10.6708;
        /// <summary>
        /// Overhead for a RTI static TX frame with XCP payload (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds1507_FPGAv11 = 7.7868;
        /// <summary>
        /// Overhead for a RTI static RX frame with XCP payload (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double StaticRX_XCP_FrameOverhead_ds1507_FPGAv11 = 9.2288;
        /// <summary>
        /// Overhead for a RTI dynamic TX frame with XCP payload (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds1507_FPGAv11 = 17.8808;
        /// <summary>
        /// Overhead for a RTI dynamic RX frame with XCP payload (with Vetronix FPGA 1.1), in µs
        /// </summary>
        private static double DynamicRX_XCP_FrameOverhead_ds1507_FPGAv11 = 10.6708;
        #endregion

        #region 16 bit access
        /// <summary>
        /// BlockTX16bitAccessTimeFactor (Vetronix E-ray) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds1507_ERay = 0.592;
        /// <summary>
        /// BlockTX16bitAccessTimeOffset (Vetronix E-ray) for DS1507, in µs
        /// </summary>
        private static double BlockTX16bitAccessTimeOffset_ds1507_ERay = 0.648;
        /// <summary>
        /// BlockRX16bitAccessTimeFactor (Vetronix E-ray) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeFactor_ds1507_ERay = 0.821333333;
        /// <summary>
        /// BlockRX16bitAccessTimeOffset (Vetronix E-ray) for DS1507, in µs
        /// </summary>
        private static double BlockRX16bitAccessTimeOffset_ds1507_ERay = 1.0784;
        #endregion
        #region Vetronix E-ray

        /// <summary>
        /// Overhead for a static TX frame on RTI (Vetronix E-ray), in µs
        /// </summary>
        private static double StaticTXFrameOverhead_ds1507_ERay = 7.1912;
        /// <summary>
        /// Overhead for a static RX frame on RTI (Vetronix E-ray), in µs
        /// </summary>
        private static double StaticRXFrameOverhead_ds1507_ERay = 11.6708;
        /// <summary>
        /// Overhead for a dynamic TX frame on RTI (Vetronix E-ray), in µs.
        /// </summary>
        private static double DynamicTXFrameOverhead_ds1507_ERay = 9.49652;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (Vetronix E-ray), in µs.
        /// Consideration of variable length is not supported
        /// </summary>
        private static double DynamicRXFrameOverhead_ds1507_ERay = 11.6708;
        /// <summary>
        /// Overhead for a dynamic RX frame on RTI (Vetronix E-ray), in µs.
        /// With consideration of variable length.
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds1507_ERay = 13.1128;
        /// <summary>
        /// Overhead for a RTI static TX frame with XCP payload (Vetronix E-ray), in µs
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds1507_ERay = 7.1912;
        /// <summary>
        /// Overhead for a RTI static RX frame with XCP payload (Vetronix E-ray), in µs
        /// </summary>
        private static double StaticRX_XCP_FrameOverhead_ds1507_ERay = 11.6708;
        /// <summary>
        /// Overhead for a RTI dynamic TX frame with XCP payload (Vetronix E-ray), in µs
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds1507_ERay = 17.304;
        /// <summary>
        /// Overhead for a RTI dynamic RX frame with XCP payload (Vetronix E-ray), in µs
        /// </summary>
        private static double DynamicRX_XCP_FrameOverhead_ds1507_ERay = 13.1128;
        #endregion

        #region Interface methods

        /// <summary>
        /// Provides the factor of the 16 bit access time.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <returns>Scaled value</returns>
        public static double BlockTX16bitAccessTimeFactor(
            DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
            DataManager.Interfaces.ESupportedCCType CCType)
        {
            // Any board other than ds1507 skips the switch and gets the MFR4200 value whatever the
            // controller. ERay on ds1507 returns 0.592, while ERay on any other board returns
            // 0.60591076.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        return BlockTX16bitAccessTimeFactor_ds1507_MFR4200;
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        return BlockTX16bitAccessTimeFactor_ds1507_ds4340;
                    // FPGAv11 and ERay share the TX factor 0.592 and the TX offset 0.648, but
                    // their RX values differ.
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        return BlockTX16bitAccessTimeFactor_ds1507_FPGAv11;
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        return BlockTX16bitAccessTimeFactor_ds1507_ERay;
                    // This branch is also reached by an integer cast to the enum that names no
                    // member, because a C# enum can hold any value of its underlying type.
                    default:
                        // The default repeats the MFR4200 case. If that field is changed, every
                        // unknown controller type changes with it.
                        return BlockTX16bitAccessTimeFactor_ds1507_MFR4200;
                }
            }
            else
            {
                // No table exists for a board other than ds1507, so the ds1507 MFR4200 value is
                // used.
                return BlockTX16bitAccessTimeFactor_ds1507_MFR4200;
            }
        }

        
        /// <summary>
        /// Provides the offset of the 16 bit access time.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <returns>Scaled value</returns>
        public static double BlockTX16bitAccessTimeOffset(
            DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
            DataManager.Interfaces.ESupportedCCType CCType)
        {
            // This method uses the same keys and fallbacks as the TX factor lookup. Calling both
            // with the same arguments therefore always gives a factor and an offset from the same
            // controller table. Keep the two methods in step when adding a case.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        return BlockTX16bitAccessTimeOffset_ds1507_MFR4200;
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        return BlockTX16bitAccessTimeOffset_ds1507_ds4340;
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        return BlockTX16bitAccessTimeOffset_ds1507_FPGAv11;
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        return BlockTX16bitAccessTimeOffset_ds1507_ERay;
                    default:
                        return BlockTX16bitAccessTimeOffset_ds1507_MFR4200;
                }
            }
            else
            {
                return BlockTX16bitAccessTimeOffset_ds1507_MFR4200;
            }
        }

        /// <summary>
        /// Provides the factor of the 16 bit access time.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <returns>Scaled value</returns>
        public static double BlockRX16bitAccessTimeFactor(
           DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
           DataManager.Interfaces.ESupportedCCType CCType)
        {
            // This method has the same fallback rules as the TX lookups. For every controller the
            // RX factor is larger than the TX factor, for example 0.87936044 against 0.60591076
            // for MFR4200.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        return BlockRX16bitAccessTimeFactor_ds1507_MFR4200;
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        return BlockRX16bitAccessTimeFactor_ds1507_ds4340;
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        return BlockRX16bitAccessTimeFactor_ds1507_FPGAv11;
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        return BlockRX16bitAccessTimeFactor_ds1507_ERay;
                    default:
                        return BlockRX16bitAccessTimeFactor_ds1507_MFR4200;
                }
            }
            else
            {
                return BlockRX16bitAccessTimeFactor_ds1507_MFR4200;
            }
        }
    
        /// <summary>
        /// Provides the offset of the 16 bit access time.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <returns>Scaled value</returns>
        public static double BlockRX16bitAccessTimeOffset(
            DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
            DataManager.Interfaces.ESupportedCCType CCType)
        {
            // This method uses the same keys and fallbacks as the RX factor lookup, so the same
            // arguments give a factor and offset from one table. ERay has the largest RX offset,
            // 1.0784, even though its TX offset matches FPGAv11.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        return BlockRX16bitAccessTimeOffset_ds1507_MFR4200;
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        return BlockRX16bitAccessTimeOffset_ds1507_ds4340;
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        return BlockRX16bitAccessTimeOffset_ds1507_FPGAv11;
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        return BlockRX16bitAccessTimeOffset_ds1507_ERay;
                    default:
                        return BlockRX16bitAccessTimeOffset_ds1507_MFR4200;
                }
            }
            else
            {
                return BlockRX16bitAccessTimeOffset_ds1507_MFR4200;
            }
        }

        /// <summary>
        /// Provides the overhead for a static TX frame.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <param name="XCPFrame">if this is a XCP frame (variable payload lenght) still consideres 16Bit accesses</param> 
        /// <returns>Scaled value</returns>
        public static double StaticTXFrameOverhead(
            DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
            DataManager.Interfaces.ESupportedCCType CCType,
            bool XCPFrame)
        {
            // For every controller the XCP and non-XCP static TX overheads hold the same number
            // (8.141724738 for MFR4200, 7.1912 for ERay), so XCPFrame does not change the result
            // today. They are separate fields, so either can change without the other.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                // Every case returns from both of its branches. C# does not allow falling into the
                // next case, so a branch added without a return will not compile.
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        if (XCPFrame)
                        {
                            return StaticTX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        { 
                            return StaticTXFrameOverhead_ds1507_MFR4200;
                        }
                    // DS4340 has its own table, kept apart from MFR4200 even though the field
                    // comments describe the controller as configured as MFR 4200.
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        if (XCPFrame)
                        {
                            return StaticTX_XCP_FrameOverhead_ds1507_ds4340;
                        }
                        else
                        {
                            return StaticTXFrameOverhead_ds1507_ds4340;
                        }
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        if (XCPFrame)
                        {
                            return StaticTX_XCP_FrameOverhead_ds1507_FPGAv11;
                        }
                        else
                        {
                            return StaticTXFrameOverhead_ds1507_FPGAv11;
                        }
                    // ERay has the largest static RX overhead, 11.6708 against 7.1912 for TX.
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        if (XCPFrame)
                        {
                            return StaticTX_XCP_FrameOverhead_ds1507_ERay;
                        }
                        else
                        {
                            return StaticTXFrameOverhead_ds1507_ERay;
                        }
                    // An unlisted controller gets the MFR4200 values, and the XCP flag is still
                    // honoured.
                    default:
                        if (XCPFrame)
                        {
                            return StaticTX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            return StaticTXFrameOverhead_ds1507_MFR4200;
                        }
                }
            }
            else
            {
                // For a board other than ds1507 the controller type is not consulted, but XCPFrame
                // still selects between the two MFR4200 fields.
                if (XCPFrame)
                {
                    return StaticTX_XCP_FrameOverhead_ds1507_MFR4200;
                }
                else
                {
                    return StaticTXFrameOverhead_ds1507_MFR4200;
                }
            }
        }

        /// <summary>
        /// Provides the overhead for a static RX frame.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <param name="XCPFrame">if this is a XCP frame (variable payload lenght) still consideres 16Bit accesses</param> 
        /// <returns>Scaled value</returns>
        public static double StaticRXFrameOverhead(
        DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
        DataManager.Interfaces.ESupportedCCType CCType,
        bool XCPFrame)
        {
            // For every controller the static RX overheads with and without XCP are equal
            // (7.086193338 for MFR4200, 11.6708 for ERay), so XCPFrame does not change the result
            // today. Each is also the same number as the fixed-length dynamic RX overhead of that
            // controller.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        if (XCPFrame)
                        {
                            return StaticRX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            return StaticRXFrameOverhead_ds1507_MFR4200;
                        }
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        if (XCPFrame)
                        {
                            return StaticRX_XCP_FrameOverhead_ds1507_ds4340;
                        }
                        else
                        {
                            return StaticRXFrameOverhead_ds1507_ds4340;
                        }
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        if (XCPFrame)
                        {
                            return StaticRX_XCP_FrameOverhead_ds1507_FPGAv11;
                        }
                        else
                        {
                            return StaticRXFrameOverhead_ds1507_FPGAv11;
                        }
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        if (XCPFrame)
                        {
                            return StaticRX_XCP_FrameOverhead_ds1507_ERay;
                        }
                        else
                        {
                            return StaticRXFrameOverhead_ds1507_ERay;
                        }
                    default:
                        if (XCPFrame)
                        {
                            return StaticRX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            return StaticRXFrameOverhead_ds1507_MFR4200;
                        }
                }
            }
            else
            {
                // For a board other than ds1507 the controller type is not consulted, and XCPFrame
                // selects between two MFR4200 fields that hold the same number.
                if (XCPFrame)
                {
                    return StaticRX_XCP_FrameOverhead_ds1507_MFR4200;
                }
                else
                {
                    return StaticRXFrameOverhead_ds1507_MFR4200;
                }
            }
        }


        /// <summary>
        /// Provides the overhead for a dynamic TX frame.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <param name="XCPFrame">if this is a XCP frame (variable payload lenght) still consideres 16Bit accesses</param> 
        /// <returns>Scaled value</returns>
        public static double DynamicTXFrameOverhead(
                DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
        DataManager.Interfaces.ESupportedCCType CCType,
                bool XCPFrame)
        {
            // Dynamic TX is the only lookup where the XCP flag changes the result. MFR4200 gives
            // 13.7467176 instead of 10.95540272, which is 2.79131488 µs more. ERay gives 17.304
            // instead of 9.49652. For the static lookups and dynamic RX, the XCP value repeats
            // another field.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        if (XCPFrame)
                        {
                            return DynamicTX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            return DynamicTXFrameOverhead_ds1507_MFR4200;
                        }
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        if (XCPFrame)
                        {
                            return DynamicTX_XCP_FrameOverhead_ds1507_ds4340;
                        }
                        else
                        {
                            return DynamicTXFrameOverhead_ds1507_ds4340;
                        }
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        if (XCPFrame)
                        {
                            return DynamicTX_XCP_FrameOverhead_ds1507_FPGAv11;
                        }
                        else
                        {
                            return DynamicTXFrameOverhead_ds1507_FPGAv11;
                        }
                    // For ERay the XCP dynamic TX overhead is 7.80748 µs above the plain value,
                    // the widest gap of the four controllers.
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        if (XCPFrame)
                        {
                            return DynamicTX_XCP_FrameOverhead_ds1507_ERay;
                        }
                        else
                        {
                            return DynamicTXFrameOverhead_ds1507_ERay;
                        }
                    default:
                        if (XCPFrame)
                        {
                            return DynamicTX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            return DynamicTXFrameOverhead_ds1507_MFR4200;
                        }
                }
            }
            else
            {
                // For a board other than ds1507 the controller type is not consulted. XCPFrame
                // still changes the result here, to 13.7467176 instead of 10.95540272.
                if (XCPFrame)
                {
                    return DynamicTX_XCP_FrameOverhead_ds1507_MFR4200;
                }
                else
                {
                    return DynamicTXFrameOverhead_ds1507_MFR4200;
                }
            }
        }

        /// <summary>
        /// Provides the overhead for a dynamic RX frame.
        /// </summary>
        /// <param name="IOBoardType">Type of IO Board</param>
        /// <param name="CCType">Communication Controller</param>
        /// <param name="XCPFrame">if this is a XCP frame (variable payload lenght) still consideres 16Bit accesses</param> 
        /// <param name="ConsiderPayload">if dynamic payload should be considered</param> 
        /// <returns>Scaled value</returns>
        public static double DynamicRXFrameOverhead(
        DataManager.Interfaces.ESupportedIOBoardType IOBoardType,
        DataManager.Interfaces.ESupportedCCType CCType,
        bool XCPFrame, bool ConsiderPayload)
        {
            // XCPFrame is tested before ConsiderPayload in every branch of this method, so for an
            // XCP frame ConsiderPayload is ignored. For each controller the XCP value equals the
            // variable-length value (8.411809938 for MFR4200, 13.1128 for ERay), so today XCPFrame
            // = true gives the same number as ConsiderPayload = true. The plain value, with both
            // flags false, equals the static RX overhead of the same controller (7.086193338 for
            // MFR4200). If one of these paired fields is changed alone, the pairing no longer
            // holds.
            if (IOBoardType == DataManager.Interfaces.ESupportedIOBoardType.ds1507)
            {
                switch (CCType)
                {
                    case DataManager.Interfaces.ESupportedCCType.MFR4200:
                        if (XCPFrame)
                        {
                            return DynamicRX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            // With ConsiderPayload false, the fixed-length value returned here
                            // equals this controller's static RX overhead.
                            if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds1507_MFR4200;
                            }
                            else
                            {
                                // For MFR4200 this value is 1.3256166 µs above the fixed-length
                                // value 7.086193338. For FPGAv11 and ERay the gap is 1.442.
                                return DynamicRXFrameWithVariableLengthOverhead_ds1507_MFR4200;

                            }
                        }
                    case DataManager.Interfaces.ESupportedCCType.DS4340:
                        if (XCPFrame)
                        {
                            return DynamicRX_XCP_FrameOverhead_ds1507_ds4340;
                        }
                        else
                        {
                            if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds1507_ds4340;
                            }
                            else
                            {
                                return DynamicRXFrameWithVariableLengthOverhead_ds1507_ds4340;

                            }
                        }
                    // For FPGAv11 all three dynamic RX results are 9.2288 or 10.6708, shared with
                    // the static RX and XCP fields.
                    case DataManager.Interfaces.ESupportedCCType.FPGAv11:
                        if (XCPFrame)
                        {
                            return DynamicRX_XCP_FrameOverhead_ds1507_FPGAv11;
                        }
                        else
                        {
                            if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds1507_FPGAv11;
                            }
                            else
                            {
                                return DynamicRXFrameWithVariableLengthOverhead_ds1507_FPGAv11;

                            }
                        }
                    case DataManager.Interfaces.ESupportedCCType.ERay:
                        if (XCPFrame)
                        {
                            return DynamicRX_XCP_FrameOverhead_ds1507_ERay;
                        }
                        else
                        {
                            if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds1507_ERay;
                            }
                            else
                            {
                                return DynamicRXFrameWithVariableLengthOverhead_ds1507_ERay;

                            }
                        }
                    // This default repeats the MFR4200 case, with XCPFrame checked before
                    // ConsiderPayload.
                    default:
                        if (XCPFrame)
                        {
                            return DynamicRX_XCP_FrameOverhead_ds1507_MFR4200;
                        }
                        else
                        {
                            if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds1507_MFR4200;
                            }
                            else
                            {
                                return DynamicRXFrameWithVariableLengthOverhead_ds1507_MFR4200;

                            }
                        }
                }
            }
            else
            {
                // The flag order is the same as in the ds1507 cases: ConsiderPayload counts only
                // when XCPFrame is false.
                if (XCPFrame)
                {
                    return DynamicRX_XCP_FrameOverhead_ds1507_MFR4200;
                }
                else
                {
                    if (!ConsiderPayload)
                    {
                        return DynamicRXFrameOverhead_ds1507_MFR4200;
                    }
                    else
                    {
                        return DynamicRXFrameWithVariableLengthOverhead_ds1507_MFR4200;

                    }
                }
            }
        }

        #endregion

    }
}
