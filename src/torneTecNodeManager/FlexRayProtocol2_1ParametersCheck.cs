using System;
using System.Globalization;
using System.Runtime.Remoting;

using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// Parameter checker for FlexRayProtocol 2.1.
    /// </summary>
    internal static class FlexRayProtocol2_1ParametersCheck
    {
        internal static bool CheckGlobalProtocolParameter(IParameter parameter)
        {
            // Every case is either an inclusive range or a fixed set of allowed values. An Id that
            // is not listed falls to default and is reported as in range.
            bool isValueInRange = true;
            // Values are parsed with the en-US culture, so "0.10" is read with a point as the
            // decimal separator on every machine.
            IFormatProvider dataFormat = CultureInfo.GetCultureInfo("en-US");
            // Bad values throw instead of returning false. Negative text overflows UInt32, and
            // non-numeric text fails to parse. A null value converts to 0.
            switch (parameter.Id)
            {
                case "gColdStartAttempts":
                    // Both bounds are inclusive, so 2 and 31 pass while 1 and 32 fail.
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 31)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdActionPointOffset":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 1 || Convert.ToUInt32(parameter.Value, dataFormat) > 63)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdCASRxLowMax":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 67 || Convert.ToUInt32(parameter.Value, dataFormat) > 99)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdDynamicSlotIdlePhase":
                    // A UInt32 is never below 0, so in this and every other case with a lower
                    // bound of 0 only the upper limit can reject a value. Here 0, 1 and 2 pass.
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 2)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdMinislot":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 63)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdMinislotActionPointOffset":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 1 || Convert.ToUInt32(parameter.Value, dataFormat) > 31)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdStaticSlot":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 4 || Convert.ToUInt32(parameter.Value, dataFormat) > 659)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdSymbolWindow":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 139)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdTSSTransmitter":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 3 || Convert.ToUInt32(parameter.Value, dataFormat) > 15)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdWakeupSymbolRxIdle":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 14 || Convert.ToUInt32(parameter.Value, dataFormat) > 59)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdWakeupSymbolRxLow":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 10 || Convert.ToUInt32(parameter.Value, dataFormat) > 55)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdWakeupSymbolRxWindow":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 76 || Convert.ToUInt32(parameter.Value, dataFormat) > 301)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdWakeupSymbolTxIdle":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 45 || Convert.ToUInt32(parameter.Value, dataFormat) > 180)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdWakeupSymbolTxLow":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 15 || Convert.ToUInt32(parameter.Value, dataFormat) > 60)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gListenNoise":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 16)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gMacroPerCycle":
                    // This is an integer check. gdCycle below is converted to double, so it
                    // accepts fractional values within the same 10 to 16000 span.
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 10 || Convert.ToUInt32(parameter.Value, dataFormat) > 16000)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gMaxWithoutClockCorrectionFatal":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 1 || Convert.ToUInt32(parameter.Value, dataFormat) > 15)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gMaxWithoutClockCorrectionPassive":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 1 || Convert.ToUInt32(parameter.Value, dataFormat) > 15)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gNumberOfMinislots":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 7986)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gNumberOfStaticSlots":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 1023)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gOffsetCorrectionStart":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 9 || Convert.ToUInt32(parameter.Value, dataFormat) > 15999)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gPayloadLengthStatic":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 127)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gSyncNodeMax":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 15)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdBit":
                    // Only 0.10, 0.20 and 0.40 pass. The comparison is exact, so it relies on the
                    // value being parsed from text or held as one of these literals. A value
                    // produced by arithmetic can differ in the last bit and be rejected.
                    if (Convert.ToDouble(parameter.Value, dataFormat) != 0.10 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.20 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.40)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdCycle":
                    // The bounds are inclusive, so 10.0 and 16000.0 themselves pass.
                    if (Convert.ToDouble(parameter.Value, dataFormat) < 10.0 ||
                        Convert.ToDouble(parameter.Value, dataFormat) > 16000.0)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "gdSampleClockPeriod":
                    // This uses the same exact-match rule as gdBit, with three allowed values.
                    if (Convert.ToDouble(parameter.Value, dataFormat) != 0.0125 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.0250 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.0500)
                    {
                        isValueInRange = false;
                    }

                    break;
                // Unknown Ids, including the Ids handled by CheckLocalProtocolParameter, return
                // true here.
                default: break;
            }

            return isValueInRange;
        }

        internal static bool CheckLocalProtocolParameter(IParameter parameter)
        {
            // This follows the same rules as the global check: inclusive bounds, exact matches for
            // double values, en-US parsing, exceptions on negative or non-numeric text, and true
            // for any Id that is not listed.
            bool isValueInRange = true;
            IFormatProvider dataFormat = CultureInfo.GetCultureInfo("en-US");
            switch (parameter.Id)
            {
                case "pClusterDriftDamping":
                    // A UInt32 cannot be below 0, so only the upper limit of 20 applies here. The
                    // same holds for the other cases with a lower bound of 0.
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 20)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pdAcceptedStartupRange":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 1875)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pDecodingCorrection":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 14 || Convert.ToUInt32(parameter.Value, dataFormat) > 143)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pDelayCompensationA":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 200)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pDelayCompensationB":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 200)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pdListenTimeout":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 1284 || Convert.ToUInt32(parameter.Value, dataFormat) > 1283846)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pdMaxDrift":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 1923)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pExternOffsetCorrection":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 7)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pExternRateCorrection":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 7)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pLatestTx":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 7981)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMacroInitialOffsetA":
                    // The A and B pairs (pMacroInitialOffset, pMicroInitialOffset,
                    // pDelayCompensation) share identical ranges but are checked separately.
                    // Nothing here compares an A value with its B value.
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 72)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMacroInitialOffsetB":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 72)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMicroInitialOffsetA":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 240)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMicroInitialOffsetB":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 0 || Convert.ToUInt32(parameter.Value, dataFormat) > 240)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMicroPerCycle":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 640 || Convert.ToUInt32(parameter.Value, dataFormat) > 640000)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pMicroPerMacroNom":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 20 || Convert.ToUInt32(parameter.Value, dataFormat) > 240)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pOffsetCorrectionOut":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 5 || Convert.ToUInt32(parameter.Value, dataFormat) > 15266)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pRateCorrectionOut":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 1923)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pWakeupPattern":
                    if (Convert.ToUInt32(parameter.Value, dataFormat) < 2 || Convert.ToUInt32(parameter.Value, dataFormat) > 63)
                    {
                        isValueInRange = false;
                    }

                    break;
                case "pdMicrotick":
                    // The first three allowed values match the gdSampleClockPeriod set, and 0.1
                    // and 0.2 are also accepted here. The comparison is exact, as for gdBit.
                    if (Convert.ToDouble(parameter.Value, dataFormat) != 0.0125 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.025 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.05 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.1 &&
                        Convert.ToDouble(parameter.Value, dataFormat) != 0.2)
                    {
                        isValueInRange = false;
                    }

                    break;
                // Global Ids passed here are not checked and return true.
                default: break;
            }

            return isValueInRange;
        }
    }
}
