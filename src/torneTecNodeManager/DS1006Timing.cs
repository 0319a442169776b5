/*
 * Serves fixed timing values chosen by I/O board type and communication-controller type, along
 * with a set of public tuning values that do not depend on either. Every public method follows the
 * same path. An outer switch on the board enum picks a board group, an inner switch on the
 * controller enum picks a private field for that pair, and that field's value is returned
 * unchanged. Board values that match no case fall back to the DS4501/MFR4200 fields, and the
 * DS4505 group returns its single DS4340 field set whatever controller is passed. The
 * frame-overhead methods also take boolean flags that choose between an XCP field and a plain
 * field, and for dynamic receive also a variable-length field. The methods only read fields and
 * keep nothing between calls, so they can be called in any order.
 */
namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager {
    using torneTec.FlexRayMM.DataManager.Interfaces;

    /// <summary>
    /// Static and never instantiated, so all its data lives in static fields shared by the whole
    /// process. It is internal, so only code that can see internals of its assembly reaches it.
    /// </summary>
    internal static class DS1006Timing {
        #region Public Fields

        /// <summary>
        /// The public fields are mutable statics, neither const nor readonly. Any code that can see
        /// this internal class can reassign them, and the new value then holds for every later
        /// reader until it is reassigned again. None of the methods in this class reads them, so
        /// changing one never changes what those methods return.
        /// </summary>
        public static int FreeSpaceBeforeCycleEnd = 32;

        public static int InterruptsServiceTime = 8;

        /// <summary>
        /// This is an int like InterruptsServiceTime and InitialCOMWCET. In C#, arithmetic between
        /// two int fields stays integral, so a division between them truncates unless one side is
        /// converted to double first.
        /// </summary>
        public static int InitialGSTWCET = 36;

        public static double HardwareRelatedScaleProTask = 0.336934;

        /// <summary>
        /// Declared double although it holds a whole number, so any expression that uses it is
        /// evaluated in floating point even when every other operand is an int field.
        /// </summary>
        public static double FreeSpaceAfterCycleStartFactor = 6;

        public static int InitialCOMWCET = 6;

        /// <summary>
        /// Factor and offset are kept as separate values here and for the TX pair below. Nothing in
        /// this class combines a factor with its offset; the code that reads them does that.
        /// </summary>
        public static double RXSignalFactor = 0.027965;

        public static double RXSignalOffset = 0.05102;

        public static double TXSignalFactor = 0.001015;

        public static double TXSignalOffset = 0.030345;

        /// <summary>
        /// These four pack/unpack overheads are single values shared by every board and controller,
        /// unlike the per-pair frame overheads returned by the methods below.
        /// </summary>
        public static double StaticTXFramePackOverhead = 0.08;

        public static double StaticRXFrameUnpackOverhead = 0.14;

        public static double DynamicTXFramePackOverhead = 0.1;

        public static double DynamicRXFrameUnpackOverhead = 0.1;
        #endregion
        #region Private Fields

        /// <summary>
        /// The private table has five groups of thirteen fields, one group per board/controller
        /// pair, with the pair as the name suffix. Each field is returned by exactly one public
        /// method, the one named after the part of the field name before the suffix. The
        /// ds4501_MFR4200 group is also the fallback for board values that match no case and for
        /// controllers that match no case on DS4501.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds4501_MFR4200 = 1.63872926;

        /// <summary>
        /// Offsets are returned by their own method, separate from the factors. A caller that needs
        /// both must make two calls with the same board and controller to get a matching pair.
        /// </summary>
        private static double BlockTX16bitAccessTimeOffset_ds4501_MFR4200 = 1.450796E-03;

        private static double BlockRX16bitAccessTimeFactor_ds4501_MFR4200 = 1.4358484;

        private static double BlockRX16bitAccessTimeOffset_ds4501_MFR4200 = 3.222149E-03;

        /// <summary>
        /// Returned by StaticTXFrameOverhead with XCPFrame false, for DS4501/MFR4200 and for every
        /// fallback branch.
        /// </summary>
        private static double StaticTXFrameOverhead_ds4501_MFR4200 = 9.229306195;

        private static double StaticRXFrameOverhead_ds4501_MFR4200 = 7.590486145;

        /// <summary>
        /// Dynamic transmit overhead is higher than static transmit overhead for this pair
        /// (14.85276867 vs 9.229306195). The same holds in every group of this class.
        /// </summary>
        private static double DynamicTXFrameOverhead_ds4501_MFR4200 = 14.85276867;

        /// <summary>
        /// Same value as StaticRXFrameOverhead_ds4501_MFR4200. Every group has equal static and
        /// plain dynamic receive overheads, so for plain frames StaticRXFrameOverhead and
        /// DynamicRXFrameOverhead with ConsiderPayload false return the same number.
        /// </summary>
        private static double DynamicRXFrameOverhead_ds4501_MFR4200 = 7.590486145;

        /// <summary>
        /// Chosen by DynamicRXFrameOverhead only when XCPFrame is false and ConsiderPayload is
        /// true. It is above the plain dynamic value for this pair (9.0218709 vs 7.590486145).
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200 = 9.0218709;

        /// <summary>
        /// In every group the static XCP values match the plain static ones (here 9.229306195 for
        /// transmit and 7.590486145 for receive). So the XCPFrame flag does not change the result
        /// of StaticTXFrameOverhead or StaticRXFrameOverhead.
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds4501_MFR4200 = 9.229306195;

        private static double StaticRX_XCP_FrameOverhead_ds4501_MFR4200 = 7.590486145;

        /// <summary>
        /// Unlike the static case, the dynamic transmit XCP value differs from the plain one:
        /// 18.8547912 vs 14.85276867 for this pair.
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds4501_MFR4200 = 18.8547912;

        /// <summary>
        /// For this pair the dynamic receive XCP value (9.026543845) differs from the
        /// variable-length value (9.0218709). In the other four groups those two are equal, so
        /// there DynamicRXFrameOverhead gives the same result whether XCPFrame or ConsiderPayload
        /// is the flag that is true.
        /// </summary>
        private static double DynamicRX_XCP_FrameOverhead_ds4501_MFR4200 = 9.026543845;

        /// <summary>
        /// DS4501 board with DS4340 controller, returned only when exactly that pair is passed. It
        /// uses the same thirteen-field layout as the group above.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds4501_ds4340 = 1.560844998;

        private static double BlockTX16bitAccessTimeOffset_ds4501_ds4340 = 0.181440087;

        private static double BlockRX16bitAccessTimeFactor_ds4501_ds4340 = 1.384112044;

        private static double BlockRX16bitAccessTimeOffset_ds4501_ds4340 = 0.092488841;

        private static double StaticTXFrameOverhead_ds4501_ds4340 = 9.59428005;

        private static double StaticRXFrameOverhead_ds4501_ds4340 = 11.09534952;

        private static double DynamicTXFrameOverhead_ds4501_ds4340 = 11.650117;

        private static double DynamicRXFrameOverhead_ds4501_ds4340 = 11.09534952;

        private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_ds4340 = 12.59641899;

        private static double StaticTX_XCP_FrameOverhead_ds4501_ds4340 = 9.59428005;

        private static double StaticRX_XCP_FrameOverhead_ds4501_ds4340 = 11.09534952;

        private static double DynamicTX_XCP_FrameOverhead_ds4501_ds4340 = 22.58260786;

        private static double DynamicRX_XCP_FrameOverhead_ds4501_ds4340 = 12.59641899;

        /// <summary>
        /// The only DS4505 group. Every method returns these fields for DS4505 whatever controller
        /// is passed, including MFR4200, FPGAv11 and ERay.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds4505_ds4340 = 1.66125091E-01;

        private static double BlockTX16bitAccessTimeOffset_ds4505_ds4340 = 5.532091E-03;

        private static double BlockRX16bitAccessTimeFactor_ds4505_ds4340 = 0.622326313;

        private static double BlockRX16bitAccessTimeOffset_ds4505_ds4340 = 1.73944893E-01;

        private static double StaticTXFrameOverhead_ds4505_ds4340 = 2.748426;

        private static double StaticRXFrameOverhead_ds4505_ds4340 = 3.462081;

        private static double DynamicTXFrameOverhead_ds4505_ds4340 = 3.63518505;

        private static double DynamicRXFrameOverhead_ds4505_ds4340 = 3.462081;

        private static double DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340 = 4.175736;

        private static double StaticTX_XCP_FrameOverhead_ds4505_ds4340 = 2.748426;

        private static double StaticRX_XCP_FrameOverhead_ds4505_ds4340 = 3.462081;

        private static double DynamicTX_XCP_FrameOverhead_ds4505_ds4340 = 5.901826;

        private static double DynamicRX_XCP_FrameOverhead_ds4505_ds4340 = 4.175736;

        /// <summary>
        /// DS4501 board with FPGAv11 controller, returned only for that exact pair.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds4501_FPGAv11 = 1.544986142;

        private static double BlockTX16bitAccessTimeOffset_ds4501_FPGAv11 = 0.165706053;

        private static double BlockRX16bitAccessTimeFactor_ds4501_FPGAv11 = 1.367566166;

        private static double BlockRX16bitAccessTimeOffset_ds4501_FPGAv11 = 0.085454746;

        private static double StaticTXFrameOverhead_ds4501_FPGAv11 = 9.90556644;

        private static double StaticRXFrameOverhead_ds4501_FPGAv11 = 11.45035638;

        private static double DynamicTXFrameOverhead_ds4501_FPGAv11 = 12.0228742;

        private static double DynamicRXFrameOverhead_ds4501_FPGAv11 = 11.45035638;

        private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_FPGAv11 = 12.99514632;

        private static double StaticTX_XCP_FrameOverhead_ds4501_FPGAv11 = 9.90556644;

        private static double StaticRX_XCP_FrameOverhead_ds4501_FPGAv11 = 11.45035638;

        private static double DynamicTX_XCP_FrameOverhead_ds4501_FPGAv11 = 23.32526396;

        private static double DynamicRX_XCP_FrameOverhead_ds4501_FPGAv11 = 12.99514632;

        /// <summary>
        /// DS4501 board with ERay controller. No group pairs FPGAv11, ERay or MFR4200 with DS4505,
        /// so those combinations take the DS4505 default branch.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds4501_ERay = 1.557019765;

        private static double BlockTX16bitAccessTimeOffset_ds4501_ERay = 0.15367243;

        private static double BlockRX16bitAccessTimeFactor_ds4501_ERay = 1.377313392;

        private static double BlockRX16bitAccessTimeOffset_ds4501_ERay = 9.9952944E-02;

        private static double StaticTXFrameOverhead_ds4501_ERay = 7.2123966;

        private static double StaticRXFrameOverhead_ds4501_ERay = 13.32843774;

        private static double DynamicTXFrameOverhead_ds4501_ERay = 9.205683921;

        private static double DynamicRXFrameOverhead_ds4501_ERay = 13.32843774;

        private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_ERay = 14.88335916;

        private static double StaticTX_XCP_FrameOverhead_ds4501_ERay = 7.2123966;

        private static double StaticRX_XCP_FrameOverhead_ds4501_ERay = 13.32843774;

        /// <summary>
        /// The largest dynamic transmit XCP value in the class (23.73245448), returned only for a
        /// DS4501/ERay call with XCPFrame true.
        /// </summary>
        private static double DynamicTX_XCP_FrameOverhead_ds4501_ERay = 23.73245448;

        private static double DynamicRX_XCP_FrameOverhead_ds4501_ERay = 14.88335916;
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the transmit block-access factor for a board/controller pair through the nested
        /// switch. It never throws and never returns its initial 0, because every branch assigns.
        /// For example, (DS4501, ERay) gives 1.557019765, (DS4505, ERay) falls to the DS4505
        /// default and gives 0.166125091, and a board value other than DS4501 or DS4505 gives the
        /// MFR4200 figure 1.63872926.
        /// </summary>
        public static double BlockTX16bitAccessTimeFactor(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType) {
            // default(double) is 0.0. Every switch path overwrites it, so it is there only for
            // definite assignment.
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    // Four named controllers for DS4501. Any other controller value, including an
                    // integer cast to the enum that names no member, takes the default branch.
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_ds4340;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_FPGAv11;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_ERay;
                            break;
                        // A controller that matches no case on DS4501 falls back to the MFR4200
                        // figure instead of failing. An enum member with no case here therefore
                        // gets MFR4200 timing without any error.
                        default:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
                            break;
                    }
                    break;
                // DS4505 has one field set, and both of its inner branches assign the same DS4340
                // value.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4505_ds4340;
                            break;
                        default:
                            _tmpIf = BlockTX16bitAccessTimeFactor_ds4505_ds4340;
                            break;
                    }
                    break;
                // Any other board value gets the DS4501/MFR4200 figure, the same fallback used for
                // unmatched controllers.
                default:
                    _tmpIf = BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Same selection as BlockTX16bitAccessTimeFactor but over the transmit offset fields, so
        /// calls to both with the same arguments yield the factor and offset of one pair. Example:
        /// (DS4501, DS4340) gives 0.181440087 here and 1.560844998 from the factor method.
        /// </summary>
        public static double BlockTX16bitAccessTimeOffset(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_ds4340;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_FPGAv11;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_ERay;
                            break;
                        // An unmatched controller on DS4501 returns the MFR4200 offset
                        // 1.450796E-03, the smallest of the four DS4501 transmit offsets.
                        default:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
                            break;
                    }
                    break;
                // DS4505 returns 5.532091E-03 whichever controller is given.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4505_ds4340;
                            break;
                        default:
                            _tmpIf = BlockTX16bitAccessTimeOffset_ds4505_ds4340;
                            break;
                    }
                    break;
                // Boards that match no case share the MFR4200 offset with the DS4501 controller
                // fallback.
                default:
                    _tmpIf = BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Receive counterpart of BlockTX16bitAccessTimeFactor, with the same branch structure and
        /// fallbacks. Example: (DS4501, FPGAv11) gives 1.367566166, and (DS4505, any controller)
        /// gives 0.622326313.
        /// </summary>
        public static double BlockRX16bitAccessTimeFactor(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_ds4340;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_FPGAv11;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_ERay;
                            break;
                        // Unmatched controller on DS4501 gives the MFR4200 receive factor
                        // 1.4358484.
                        default:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
                            break;
                    }
                    break;
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4505_ds4340;
                            break;
                        default:
                            _tmpIf = BlockRX16bitAccessTimeFactor_ds4505_ds4340;
                            break;
                    }
                    break;
                // Unmatched board gives the same 1.4358484 as the DS4501 controller fallback.
                default:
                    _tmpIf = BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Receive counterpart of BlockTX16bitAccessTimeOffset. Example: (DS4501, ERay) gives
        /// 9.9952944E-02, that is 0.099952944.
        /// </summary>
        public static double BlockRX16bitAccessTimeOffset(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_ds4340;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_FPGAv11;
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_ERay;
                            break;
                        default:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
                            break;
                    }
                    break;
                // DS4505 gives 1.73944893E-01 (0.173944893) for every controller.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4505_ds4340;
                            break;
                        default:
                            _tmpIf = BlockRX16bitAccessTimeOffset_ds4505_ds4340;
                            break;
                    }
                    break;
                default:
                    _tmpIf = BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Adds an XCPFrame flag to the board/controller selection and picks the XCP field when it
        /// is true. In every group the XCP and plain static transmit fields hold equal values, so
        /// for example (DS4501, DS4340, true) and (DS4501, DS4340, false) both give 9.59428005.
        /// </summary>
        public static double StaticTXFrameOverhead(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType, bool XCPFrame) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            // The flag is tested inside each controller case, so board and
                            // controller first fix the group and the flag only chooses within it.
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_ds4340;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4501_ds4340;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_FPGAv11;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4501_FPGAv11;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_ERay;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4501_ERay;
                            }
                            break;
                        // An unmatched controller on DS4501 uses the MFR4200 pair, 9.229306195 for
                        // either flag value.
                        default:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                    }
                    break;
                // DS4505 gives 2.748426 for any controller and either flag value.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                        default:
                            if (XCPFrame) {
                                _tmpIf = StaticTX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = StaticTXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                    }
                    break;
                // An unmatched board repeats the DS4501/MFR4200 choice, including the XCPFrame
                // test.
                default:
                    if (XCPFrame) {
                        _tmpIf = StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
                    } else {
                        _tmpIf = StaticTXFrameOverhead_ds4501_MFR4200;
                    }
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Static receive counterpart of StaticTXFrameOverhead, with the same structure. Example:
        /// (DS4505, ERay, false) reaches the inner default and gives 3.462081, and passing true
        /// gives the same value because the two DS4505 fields are equal.
        /// </summary>
        public static double StaticRXFrameOverhead(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType, bool XCPFrame) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_ds4340;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4501_ds4340;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_FPGAv11;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4501_FPGAv11;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_ERay;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4501_ERay;
                            }
                            break;
                        // The DS4501 controller fallback gives 7.590486145 whether XCPFrame is
                        // true or false.
                        default:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                    }
                    break;
                // Both DS4505 inner branches are identical, so only XCPFrame is consulted, and it
                // yields 3.462081 either way.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                        default:
                            if (XCPFrame) {
                                _tmpIf = StaticRX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = StaticRXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                    }
                    break;
                // An unmatched board gives the same 7.590486145 as the DS4501 controller fallback.
                default:
                    if (XCPFrame) {
                        _tmpIf = StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
                    } else {
                        _tmpIf = StaticRXFrameOverhead_ds4501_MFR4200;
                    }
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Dynamic transmit version of the static method. Here the flag does change the result:
        /// (DS4501, ERay, true) gives 23.73245448, while (DS4501, ERay, false) gives 9.205683921.
        /// </summary>
        public static double DynamicTXFrameOverhead(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType, bool XCPFrame) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_ds4340;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4501_ds4340;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_FPGAv11;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4501_FPGAv11;
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_ERay;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4501_ERay;
                            }
                            break;
                        // An unmatched controller on DS4501 gives 18.8547912 with XCPFrame true
                        // and 14.85276867 with it false.
                        default:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4501_MFR4200;
                            }
                            break;
                    }
                    break;
                // DS4505 gives 5.901826 with XCPFrame true and 3.63518505 with it false, for any
                // controller.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                        default:
                            if (XCPFrame) {
                                _tmpIf = DynamicTX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                _tmpIf = DynamicTXFrameOverhead_ds4505_ds4340;
                            }
                            break;
                    }
                    break;
                // An unmatched board reuses the DS4501/MFR4200 pair, just as the controller
                // fallback above does.
                default:
                    if (XCPFrame) {
                        _tmpIf = DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
                    } else {
                        _tmpIf = DynamicTXFrameOverhead_ds4501_MFR4200;
                    }
                    break;
            }
            return _tmpIf;
        }

        /// <summary>
        /// Chooses among three fields per pair. XCPFrame is tested first, and when it is true
        /// ConsiderPayload is not read. With XCPFrame false, ConsiderPayload false gives the plain
        /// dynamic value and true gives the variable-length value. Trace for (DS4501, MFR4200):
        /// XCPFrame true gives 9.026543845, XCPFrame false with ConsiderPayload true gives
        /// 9.0218709, and both false gives 7.590486145.
        /// </summary>
        public static double DynamicRXFrameOverhead(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType IOBoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType, bool XCPFrame, bool ConsiderPayload) {
            double _tmpIf = default (double);
            switch (IOBoardType) {
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4501:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                // Comparing with false is equivalent to testing !ConsiderPayload;
                                // the false branch selects the plain field.
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4501_MFR4200;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
                                }
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            // For DS4340 on DS4501 the XCP field and the variable-length field
                            // both hold 12.59641899, so XCPFrame true and ConsiderPayload true
                            // give the same answer.
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_ds4340;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4501_ds4340;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_ds4340;
                                }
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_FPGAv11;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4501_FPGAv11;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_FPGAv11;
                                }
                            }
                            break;
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_ERay;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4501_ERay;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_ERay;
                                }
                            }
                            break;
                        // An unmatched controller on DS4501 follows the MFR4200 three-way choice,
                        // including the 9.026543845 vs 9.0218709 difference between XCP and
                        // variable-length.
                        default:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4501_MFR4200;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
                                }
                            }
                            break;
                    }
                    break;
                // DS4505, for any controller: both flags false give 3.462081, and either XCPFrame
                // true or ConsiderPayload true gives 4.175736.
                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS4505:
                    switch (CCType) {
                        case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.DS4340:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4505_ds4340;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340;
                                }
                            }
                            break;
                        default:
                            if (XCPFrame) {
                                _tmpIf = DynamicRX_XCP_FrameOverhead_ds4505_ds4340;
                            } else {
                                if ((ConsiderPayload == false)) {
                                    _tmpIf = DynamicRXFrameOverhead_ds4505_ds4340;
                                } else {
                                    _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340;
                                }
                            }
                            break;
                    }
                    break;
                // An unmatched board repeats the MFR4200 three-way choice, so the flag order
                // (XCPFrame before ConsiderPayload) holds for fallbacks too.
                default:
                    if (XCPFrame) {
                        _tmpIf = DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
                    } else {
                        if ((ConsiderPayload == false)) {
                            _tmpIf = DynamicRXFrameOverhead_ds4501_MFR4200;
                        } else {
                            _tmpIf = DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
                        }
                    }
                    break;
            }
            return _tmpIf;
        }
        #endregion
    }
}
