/*
 * Stores timing constants for a set of I/O board and communication-controller combinations, and
 * returns the right one for a given board type and controller type. Some scalars do not depend on
 * hardware and are exposed as public fields. The hardware-specific values are private and can only
 * be reached through the lookup methods. Each lookup first switches on ESupportedIOBoardType, then
 * on ESupportedCCType, and frame overheads also branch on the XCP flag and, for dynamic RX, on
 * ConsiderPayload. Combinations without a dedicated entry fall back to the ds4501/MFR4200 values,
 * the lookups keep no state, and they can be called in any order.
 */
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
	/// <summary>
	/// Static and never instantiated. All data lives in static fields that are initialized before
	/// first use, so every caller in the process sees the same values.
	/// </summary>
	internal static class DS1005Timing
	{
		/// <summary>
		/// The public scalars from here to DynamicRXFrameUnpackOverhead are the same for every
		/// board and controller. They are not readonly, so an assignment anywhere changes the value
		/// seen by every later reader.
		/// </summary>
		public static int FreeSpaceBeforeCycleEnd = 21;

		public static int InterruptsServiceTime = 5;

		public static int InitialGSTWCET = 33;

		public static double HardwareRelatedScaleProTask = 1.300117;

		public static double FreeSpaceAfterCycleStartFactor = 3.0;

		public static int InitialCOMWCET = 5;

		/// <summary>
		/// The RX and TX signal values come as factor/offset pairs. This class only stores them;
		/// nothing here combines a factor with its offset.
		/// </summary>
		public static double RXSignalFactor = 0.237125;

		public static double RXSignalOffset = 0.0711375;

		public static double TXSignalFactor = 0.12075;

		public static double TXSignalOffset = 0.22525;

		/// <summary>
		/// These pack/unpack overheads apply to static and dynamic frames regardless of hardware.
		/// The hardware-dependent frame overheads are the private groups below, reached through
		/// StaticTXFrameOverhead and the related lookups.
		/// </summary>
		public static double StaticTXFramePackOverhead = 2.0;

		public static double StaticRXFrameUnpackOverhead = 1.56;

		public static double DynamicTXFramePackOverhead = 1.175;

		public static double DynamicRXFrameUnpackOverhead = 1.175;

		/// <summary>
		/// From here on, each group of thirteen private fields belongs to one board/controller
		/// pair, named by the suffix. Each group holds TX and RX block-access factor and offset,
		/// static and dynamic TX/RX frame overhead, dynamic RX with variable length, and XCP
		/// variants of the four frame overheads. This ds4501_MFR4200 group is also the fallback for
		/// any unmatched board or controller type.
		/// </summary>
		private static double BlockTX16bitAccessTimeFactor_ds4501_MFR4200 = 0.914123283;

		private static double BlockTX16bitAccessTimeOffset_ds4501_MFR4200 = 0.103027467;

		private static double BlockRX16bitAccessTimeFactor_ds4501_MFR4200 = 0.730414818;

		private static double BlockRX16bitAccessTimeOffset_ds4501_MFR4200 = 0.169872132;

		/// <summary>
		/// This has the same value as StaticTX_XCP_FrameOverhead_ds4501_MFR4200, but it is a
		/// separate field, so editing one leaves the other unchanged.
		/// </summary>
		private static double StaticTXFrameOverhead_ds4501_MFR4200 = 6.102697539;

		private static double StaticRXFrameOverhead_ds4501_MFR4200 = 5.124182089;

		private static double DynamicTXFrameOverhead_ds4501_MFR4200 = 9.729574128;

		private static double DynamicRXFrameOverhead_ds4501_MFR4200 = 5.124182089;

		/// <summary>
		/// Read by DynamicRXFrameOverhead only for a non-XCP frame with ConsiderPayload true. It
		/// happens to equal the XCP dynamic RX value of this group.
		/// </summary>
		private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200 = 6.088932619;

		private static double StaticTX_XCP_FrameOverhead_ds4501_MFR4200 = 6.102697539;

		private static double StaticRX_XCP_FrameOverhead_ds4501_MFR4200 = 5.124182089;

		private static double DynamicTX_XCP_FrameOverhead_ds4501_MFR4200 = 11.68712572;

		private static double DynamicRX_XCP_FrameOverhead_ds4501_MFR4200 = 6.088932619;

		/// <summary>
		/// This group serves DS4501 boards with a DS4340 controller. Its static and dynamic RX
		/// overheads share the value 7.1 but stay independent fields.
		/// </summary>
		private static double BlockTX16bitAccessTimeFactor_ds4501_ds4340 = 0.828;

		private static double BlockTX16bitAccessTimeOffset_ds4501_ds4340 = 0.372;

		private static double BlockRX16bitAccessTimeFactor_ds4501_ds4340 = 0.676666667;

		private static double BlockRX16bitAccessTimeOffset_ds4501_ds4340 = 0.323333333;

		private static double StaticTXFrameOverhead_ds4501_ds4340 = 6.15;

		private static double StaticRXFrameOverhead_ds4501_ds4340 = 7.1;

		private static double DynamicTXFrameOverhead_ds4501_ds4340 = 7.81;

		private static double DynamicRXFrameOverhead_ds4501_ds4340 = 7.1;

		private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_ds4340 = 8.05;

		private static double StaticTX_XCP_FrameOverhead_ds4501_ds4340 = 6.15;

		private static double StaticRX_XCP_FrameOverhead_ds4501_ds4340 = 7.1;

		private static double DynamicTX_XCP_FrameOverhead_ds4501_ds4340 = 14.5;

		private static double DynamicRX_XCP_FrameOverhead_ds4501_ds4340 = 8.05;

		/// <summary>
		/// This is the only DS4505 group. Every DS4505 lookup below reads from it, whatever
		/// controller type is passed.
		/// </summary>
		private static double BlockTX16bitAccessTimeFactor_ds4505_ds4340 = 0.1976;

		private static double BlockTX16bitAccessTimeOffset_ds4505_ds4340 = 0.0832;

		private static double BlockRX16bitAccessTimeFactor_ds4505_ds4340 = 0.2929;

		private static double BlockRX16bitAccessTimeOffset_ds4505_ds4340 = 0.1212;

		private static double StaticTXFrameOverhead_ds4505_ds4340 = 1.8552;

		private static double StaticRXFrameOverhead_ds4505_ds4340 = 2.28096;

		private static double DynamicTXFrameOverhead_ds4505_ds4340 = 2.28096;

		private static double DynamicRXFrameOverhead_ds4505_ds4340 = 2.28096;

		private static double DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340 = 2.5212;

		private static double StaticTX_XCP_FrameOverhead_ds4505_ds4340 = 1.8552;

		private static double StaticRX_XCP_FrameOverhead_ds4505_ds4340 = 2.28096;

		private static double DynamicTX_XCP_FrameOverhead_ds4505_ds4340 = 4.5104;

		private static double DynamicRX_XCP_FrameOverhead_ds4505_ds4340 = 2.5212;

		/// <summary>
		/// The FPGAv11 block-access factors and offsets match the ERay ones further down, yet each
		/// pair is its own field and must be edited separately.
		/// </summary>
		private static double BlockTX16bitAccessTimeFactor_ds4501_FPGAv11 = 0.876666667;

		private static double BlockTX16bitAccessTimeOffset_ds4501_FPGAv11 = 0.323333333;

		private static double BlockRX16bitAccessTimeFactor_ds4501_FPGAv11 = 0.718;

		private static double BlockRX16bitAccessTimeOffset_ds4501_FPGAv11 = 0.453;

		private static double StaticTXFrameOverhead_ds4501_FPGAv11 = 6.15;

		private static double StaticRXFrameOverhead_ds4501_FPGAv11 = 7.15;

		private static double DynamicTXFrameOverhead_ds4501_FPGAv11 = 7.865;

		private static double DynamicRXFrameOverhead_ds4501_FPGAv11 = 7.15;

		private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_FPGAv11 = 8.15;

		private static double StaticTX_XCP_FrameOverhead_ds4501_FPGAv11 = 6.15;

		private static double StaticRX_XCP_FrameOverhead_ds4501_FPGAv11 = 7.15;

		private static double DynamicTX_XCP_FrameOverhead_ds4501_FPGAv11 = 14.4;

		private static double DynamicRX_XCP_FrameOverhead_ds4501_FPGAv11 = 8.15;

		/// <summary>
		/// These are the ERay group's block-access values. Its frame overheads differ from FPGAv11,
		/// for example a static RX overhead of 10.15 against 7.15.
		/// </summary>
		private static double BlockTX16bitAccessTimeFactor_ds4501_ERay = 0.876666667;

		private static double BlockTX16bitAccessTimeOffset_ds4501_ERay = 0.323333333;

		private static double BlockRX16bitAccessTimeFactor_ds4501_ERay = 0.718;

		private static double BlockRX16bitAccessTimeOffset_ds4501_ERay = 0.453;

		private static double StaticTXFrameOverhead_ds4501_ERay = 6.1;

		private static double StaticRXFrameOverhead_ds4501_ERay = 10.15;

		private static double DynamicTXFrameOverhead_ds4501_ERay = 7.81;

		private static double DynamicRXFrameOverhead_ds4501_ERay = 9.15;

		private static double DynamicRXFrameWithVariableLengthOverhead_ds4501_ERay = 10.15;

		private static double StaticTX_XCP_FrameOverhead_ds4501_ERay = 6.1;

		private static double StaticRX_XCP_FrameOverhead_ds4501_ERay = 10.15;

		private static double DynamicTX_XCP_FrameOverhead_ds4501_ERay = 14.5;

		private static double DynamicRX_XCP_FrameOverhead_ds4501_ERay = 10.15;

		/// <summary>
		/// Returns the TX block-access factor for the pair by reading one field. For example,
		/// (DS4501, FPGAv11) gives 0.876666667. A DS4501 board with an unlisted controller gives
		/// 0.914123283, and so does a board type that is neither DS4501 nor DS4505.
		/// </summary>
		public static double BlockTX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			// Every branch below assigns result, so this zero start value is never returned.
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				// The inner switch resolves the controller within DS4501. Its default case reuses
				// the MFR4200 entry, so a newly added ESupportedCCType value silently gets that
				// value until it has a case of its own.
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
					break;
				case ESupportedCCType.DS4340:
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_ds4340;
					break;
				case ESupportedCCType.FPGAv11:
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_FPGAv11;
					break;
				case ESupportedCCType.ERay:
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_ERay;
					break;
				default:
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				// Both branches read the ds4505_ds4340 field, so (DS4505, ERay) returns 0.1976,
				// exactly like (DS4505, DS4340).
				if (CCType == ESupportedCCType.DS4340)
				{
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4505_ds4340;
				}
				break;
			// Board types without a case get the ds4501/MFR4200 value, so the method never fails
			// on an unknown enum value.
			default:
				result = DS1005Timing.BlockTX16bitAccessTimeFactor_ds4501_MFR4200;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the offset paired with BlockTX16bitAccessTimeFactor, using identical dispatch;
		/// for example, (DS4501, DS4340) gives 0.372. A new board or controller case added to only
		/// one of the two methods would leave the other on the MFR4200 fallback, mixing values from
		/// different groups.
		/// </summary>
		public static double BlockTX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
					break;
				case ESupportedCCType.DS4340:
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_ds4340;
					break;
				case ESupportedCCType.FPGAv11:
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_FPGAv11;
					break;
				case ESupportedCCType.ERay:
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_ERay;
					break;
				default:
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				if (CCType == ESupportedCCType.DS4340)
				{
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4505_ds4340;
				}
				break;
			default:
				result = DS1005Timing.BlockTX16bitAccessTimeOffset_ds4501_MFR4200;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the RX block-access factor using the same dispatch as the TX methods. For
		/// example, (DS4505, DS4340) gives 0.2929, and (DS4501, MFR4200) gives 0.730414818.
		/// </summary>
		public static double BlockRX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
					break;
				case ESupportedCCType.DS4340:
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_ds4340;
					break;
				case ESupportedCCType.FPGAv11:
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_FPGAv11;
					break;
				case ESupportedCCType.ERay:
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_ERay;
					break;
				default:
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				// As in the TX lookups, DS4505 resolves to the ds4505_ds4340 entry for every
				// controller type.
				if (CCType == ESupportedCCType.DS4340)
				{
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4505_ds4340;
				}
				break;
			default:
				result = DS1005Timing.BlockRX16bitAccessTimeFactor_ds4501_MFR4200;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the RX offset paired with BlockRX16bitAccessTimeFactor. For example, (DS4501,
		/// ERay) gives 0.453, and an unknown board gives 0.169872132.
		/// </summary>
		public static double BlockRX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
					break;
				case ESupportedCCType.DS4340:
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_ds4340;
					break;
				case ESupportedCCType.FPGAv11:
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_FPGAv11;
					break;
				case ESupportedCCType.ERay:
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_ERay;
					break;
				default:
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				if (CCType == ESupportedCCType.DS4340)
				{
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4505_ds4340;
				}
				break;
			default:
				result = DS1005Timing.BlockRX16bitAccessTimeOffset_ds4501_MFR4200;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the static TX frame overhead. The board and controller select a group, and
		/// XCPFrame then selects that group's XCP or plain field. For example, (DS4501, ERay,
		/// false) gives 6.1, and (DS4501, ERay, true) also gives 6.1, from the separate XCP field.
		/// </summary>
		public static double StaticTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					// XCPFrame is tested inside each controller case, so the group is fixed first
					// and the flag only chooses between two fields of that group.
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4501_MFR4200;
					}
					break;
				case ESupportedCCType.DS4340:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_ds4340;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4501_ds4340;
					}
					break;
				case ESupportedCCType.FPGAv11:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_FPGAv11;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4501_FPGAv11;
					}
					break;
				case ESupportedCCType.ERay:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_ERay;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4501_ERay;
					}
					break;
				default:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4501_MFR4200;
					}
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				// The outer test does not change which group is used, because both arms read the
				// same two ds4505_ds4340 fields. (DS4505, MFR4200, true) gives 1.8552.
				if (CCType == ESupportedCCType.DS4340)
				{
					if (XCPFrame)
					{
						result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4505_ds4340;
					}
					else
					{
						result = DS1005Timing.StaticTXFrameOverhead_ds4505_ds4340;
					}
				}
				else if (XCPFrame)
				{
					result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.StaticTXFrameOverhead_ds4505_ds4340;
				}
				break;
			// The fallback keeps the XCP distinction, reading the MFR4200 XCP or plain field
			// according to the flag.
			default:
				if (XCPFrame)
				{
					result = DS1005Timing.StaticTX_XCP_FrameOverhead_ds4501_MFR4200;
				}
				else
				{
					result = DS1005Timing.StaticTXFrameOverhead_ds4501_MFR4200;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the static RX frame overhead, dispatching exactly like StaticTXFrameOverhead.
		/// For example, (DS4501, ERay, false) gives 10.15, (DS4501, DS4340, true) gives 7.1, and
		/// (DS4505, FPGAv11, true) gives 2.28096.
		/// </summary>
		public static double StaticRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4501_MFR4200;
					}
					break;
				case ESupportedCCType.DS4340:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_ds4340;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4501_ds4340;
					}
					break;
				case ESupportedCCType.FPGAv11:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_FPGAv11;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4501_FPGAv11;
					}
					break;
				case ESupportedCCType.ERay:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_ERay;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4501_ERay;
					}
					break;
				default:
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4501_MFR4200;
					}
					break;
				}
				break;
			// For DS4505 the XCP and plain static RX values are both 2.28096, so the flag does not
			// change the number returned, only which field is read.
			case ESupportedIOBoardType.DS4505:
				if (CCType == ESupportedCCType.DS4340)
				{
					if (XCPFrame)
					{
						result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4505_ds4340;
					}
					else
					{
						result = DS1005Timing.StaticRXFrameOverhead_ds4505_ds4340;
					}
				}
				else if (XCPFrame)
				{
					result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.StaticRXFrameOverhead_ds4505_ds4340;
				}
				break;
			default:
				if (XCPFrame)
				{
					result = DS1005Timing.StaticRX_XCP_FrameOverhead_ds4501_MFR4200;
				}
				else
				{
					result = DS1005Timing.StaticRXFrameOverhead_ds4501_MFR4200;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the dynamic TX frame overhead with the same board, controller and XCP dispatch.
		/// XCP values are larger here, for example (DS4501, DS4340, true) gives 14.5 against 7.81
		/// for false.
		/// </summary>
		public static double DynamicTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4501_MFR4200;
					}
					break;
				case ESupportedCCType.DS4340:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_ds4340;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4501_ds4340;
					}
					break;
				case ESupportedCCType.FPGAv11:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_FPGAv11;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4501_FPGAv11;
					}
					break;
				case ESupportedCCType.ERay:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_ERay;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4501_ERay;
					}
					break;
				default:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4501_MFR4200;
					}
					break;
				}
				break;
			// For any DS4505 controller, an XCP frame gives 4.5104 and a plain frame gives
			// 2.28096.
			case ESupportedIOBoardType.DS4505:
				if (CCType == ESupportedCCType.DS4340)
				{
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4505_ds4340;
					}
					else
					{
						result = DS1005Timing.DynamicTXFrameOverhead_ds4505_ds4340;
					}
				}
				else if (XCPFrame)
				{
					result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.DynamicTXFrameOverhead_ds4505_ds4340;
				}
				break;
			// An unknown board with an XCP frame gives 11.68712572, taken from the ds4501/MFR4200
			// group.
			default:
				if (XCPFrame)
				{
					result = DS1005Timing.DynamicTX_XCP_FrameOverhead_ds4501_MFR4200;
				}
				else
				{
					result = DS1005Timing.DynamicTXFrameOverhead_ds4501_MFR4200;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the dynamic RX frame overhead, choosing among three fields per group: XCP,
		/// plain, and with variable length. For example, (DS4501, ERay, false, true) gives 10.15,
		/// and (DS4501, ERay, false, false) gives 9.15.
		/// </summary>
		public static double DynamicRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool ConsiderPayload)
		{
			double result = default(double);
			switch (IOBoardType)
			{
			case ESupportedIOBoardType.DS4501:
				switch (CCType)
				{
				case ESupportedCCType.MFR4200:
					// XCPFrame is checked before ConsiderPayload, so for an XCP frame the payload
					// flag is never read: (DS4501, MFR4200, true, true) and (DS4501, MFR4200,
					// true, false) both give 6.088932619.
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
					}
					break;
				case ESupportedCCType.DS4340:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_ds4340;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4501_ds4340;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_ds4340;
					}
					break;
				case ESupportedCCType.FPGAv11:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_FPGAv11;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4501_FPGAv11;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_FPGAv11;
					}
					break;
				case ESupportedCCType.ERay:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_ERay;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4501_ERay;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_ERay;
					}
					break;
				default:
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4501_MFR4200;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
					}
					break;
				}
				break;
			case ESupportedIOBoardType.DS4505:
				// For DS4505, (DS4340, false, true) gives 2.5212, (DS4340, false, false) gives
				// 2.28096, and any other controller type returns the same numbers through the
				// following branches.
				if (CCType == ESupportedCCType.DS4340)
				{
					if (XCPFrame)
					{
						result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4505_ds4340;
					}
					else if (!ConsiderPayload)
					{
						result = DS1005Timing.DynamicRXFrameOverhead_ds4505_ds4340;
					}
					else
					{
						result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340;
					}
				}
				else if (XCPFrame)
				{
					result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4505_ds4340;
				}
				else if (!ConsiderPayload)
				{
					result = DS1005Timing.DynamicRXFrameOverhead_ds4505_ds4340;
				}
				else
				{
					result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4505_ds4340;
				}
				break;
			// The fallback keeps the full three-way choice on the MFR4200 group: XCP 6.088932619,
			// plain 5.124182089, with variable length 6.088932619.
			default:
				if (XCPFrame)
				{
					result = DS1005Timing.DynamicRX_XCP_FrameOverhead_ds4501_MFR4200;
				}
				else if (!ConsiderPayload)
				{
					result = DS1005Timing.DynamicRXFrameOverhead_ds4501_MFR4200;
				}
				else
				{
					result = DS1005Timing.DynamicRXFrameWithVariableLengthOverhead_ds4501_MFR4200;
				}
				break;
			}
			return result;
		}
	}
}
