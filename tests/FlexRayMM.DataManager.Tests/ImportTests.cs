/*
 * Imports FIBEX files into an ECU network structure and checks the elements, parameters and links
 * built, and the messages sent. The constructor gives one SendMessage delegate, which records each
 * message id, to both the structure and the reader, and binds the reader to the structure; xUnit
 * builds a new instance per test, so each test starts with an empty message list. Samples are read
 * straight from SampleNode, while altered copies go through Import as temp files. A failing import
 * must throw, send a format failure message and leave only the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Ids of the messages sent by the structure and the reader, in the order sent.
        /// </summary>
        private readonly List<MessageIDList> m_Messages = new List<MessageIDList>();
        private readonly DataStructure m_Network;
        private readonly ECUNetworkFileReader m_Reader;

        public ImportTests()
        {
            SendMessage send = (id, priority, sender, arguments) => m_Messages.Add(id);
            m_Network = new DataStructure(EDataStructureType.ECUNetwork, send);
            m_Reader = new ECUNetworkFileReader(send);
            // Binds the reader to the structure that each import and ClearDataStructure work on.
            m_Reader.SetDataStructuresReferences(m_Network);
        }

        /// <summary>
        /// Writes the text to a uniquely named temp file and imports it as FIBEX; the finally
        /// deletes the file even when the import throws, as the failure tests expect.
        /// </summary>
        private void Import(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file, text);
            try
            {
                m_Reader.ImportECUNetwork(file, "FIBEX");
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Returns the ids of an element's children or parents of one type, sorted so the checks do
        /// not depend on link order.
        /// </summary>
        private IEnumerable<string> Ids(string elementId, EElementType type, bool children)
        {
            IElement element = m_Network.GetElement(elementId);
            return (children ? element.GetChilds(type) : element.GetParents(type)).Select(e => e.Id).OrderBy(id => id);
        }

        /// <summary>
        /// Returns the boxed value, so Assert.Equal compares type as well as value: 40u matches
        /// only a parameter stored as uint, 1 only one stored as int.
        /// </summary>
        private object Value(string elementId, string parameter)
        {
            return m_Network.GetElement(elementId).GetParameter(parameter).Value;
        }

        [Fact]
        public void Fibex12NetworkIsImportedWithItsLinksAndThenCleared()
        {
            m_Reader.ImportECUNetwork(SampleNode.Sample(), "FIBEX");

            // A clean import sends only the start and finish messages.
            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            Assert.Equal("1.2.0", m_Network.GetRootElement().GetParameter("ECUNetworkFileVersion").Value);
            Assert.Equal(new[] { "CL_Chassis" }, Ids(m_Network.GetRootElement().Id, EElementType.Cluster, true));
            Assert.Equal(new[] { "CH_A" }, Ids("CL_Chassis", EElementType.Channel, true));
            Assert.Equal(new[] { "ECU_Brake", "ECU_Engine" }, Ids("CL_Chassis", EElementType.ECU, true));
            // Slot counts and payload lengths are stored as uint and part lengths as double, so
            // the literals carry those types.
            Assert.Equal(40u, Value("CL_Chassis", "gNumberOfStaticSlots"));
            Assert.Equal(4u, Value("CL_Chassis", "gPayloadLengthStatic"));
            Assert.Equal(960.0, Value("CL_Chassis", "StaticPartLength"));
            // Here the channel name is a char; the FIBEX 2.0 test reads pWakeupChannel as the
            // string "A".
            Assert.Equal('A', Value("CH_A", "FlexRayChannelName"));

            // controllers, ports and what they send and receive
            Assert.Equal(new[] { "CC_Engine" }, Ids("ECU_Engine", EElementType.CommunicationController, true));
            Assert.Equal(new[] { "CH_A" }, Ids("CC_Engine", EElementType.Channel, false));
            Assert.Equal(1u, Value("CC_Engine", "pKeySlotId"));
            Assert.Equal(new[] { "OUT_Engine" }, Ids("CC_Engine", EElementType.OutPort, true));
            Assert.Equal(new[] { "IN_Engine" }, Ids("CC_Engine", EElementType.InPort, true));
            // A port holds both the frames it sends and their signal instances as direct children.
            Assert.Equal(new[] { "FR_EngineRaw", "FR_EngineStatus" }, Ids("OUT_Engine", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "SI_CoolantTemperature", "SI_EngineSpeed" }, Ids("OUT_Engine", EElementType.ECUSignalInstance, true));
            Assert.Equal(new[] { "FR_BrakeDiagnosis", "FR_BrakeStatus" }, Ids("IN_Engine", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "SI_BrakeFaultCode", "SI_BrakeTorque" }, Ids("IN_Engine", EElementType.ECUSignalInstance, true));
            Assert.Equal(new[] { "FR_BrakeDiagnosis", "FR_BrakeStatus" }, Ids("OUT_Brake", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "IN_Brake" }, Ids("FR_EngineStatus", EElementType.InPort, false));

            // frames in the static and the dynamic segment
            Assert.Equal(new object[] { 1, 8, EFrameTriggeringType.Static, true, 0, 1 },
                new[] { "SlotId", "PayloadLength", "FrameTriggeringType", "IsSyncFrame", "BaseCycle", "CycleRepetition" }.Select(p => Value("FR_EngineStatus", p)));
            Assert.Equal(new object[] { 45, 16, EFrameTriggeringType.Periodic, false, 1, 4 },
                new[] { "SlotId", "PayloadLength", "FrameTriggeringType", "IsSyncFrame", "BaseCycle", "CycleRepetition" }.Select(p => Value("FR_BrakeDiagnosis", p)));
            Assert.Equal(new[] { "CH_A" }, Ids("FR_BrakeDiagnosis", EElementType.Channel, false));
            // In a 1.2 import the cyclic timing values are read from the frame itself.
            Assert.Equal(new object[] { 0.005, 0.0001 }, new[] { "RepeatingTimeRange", "RepeatingTimeRangeToleranceAbsolute" }.Select(p => Value("FR_EngineStatus", p)));

            // signal instances, signals and codings
            Assert.Equal(16u, Value("SI_CoolantTemperature", "BitPosition"));
            Assert.Equal(8u, Value("SI_BrakeFaultCode", "BitPosition"));
            Assert.Equal(EEndianessType.Little, Value("SI_CoolantTemperature", "Endianess"));
            Assert.Equal(new[] { "SIG_CoolantTemperature" }, Ids("SI_CoolantTemperature", EElementType.ECUSignal, false));
            Assert.Equal(new[] { "COD_Temperature" }, Ids("SIG_CoolantTemperature", EElementType.ECUCoding, true));
            // The linear factors N0 and N1 are kept as strings, while the bit length is an int.
            Assert.Equal(new object[] { EDataTypes.UInt8, 8, ECodedToPhysConversionType.Linear, "-40", "1", "degC" },
                new[] { "CodedDataType", "CodedBitLength", "CodedToPhysConversionType", "N0", "N1", "UnitDisplayName" }.Select(p => Value("COD_Temperature", p)));
            Assert.Equal(true, Value("COD_EngineSpeed", "IsPhysicalDataTypeUsable"));
            Assert.Equal(ECodedToPhysConversionType.Identical, Value("COD_FaultCode", "CodedToPhysConversionType"));

            // one LPDU per slot and cycle pattern, linked to its frame, timing, sender and receiver
            Assert.Equal(new[] { "LPDU_1_0_1", "LPDU_2_0_1", "LPDU_45_1_4", "LPDU_50_0_2" }, m_Network.GetElements(EElementType.ECULPDU).Select(e => e.Id).OrderBy(id => id));
            // The LPDU keeps PayloadLength as uint, while the frame holds the same 16 as int.
            Assert.Equal(new object[] { 45, 16u, 1, 4, true },
                new[] { "SlotId", "PayloadLength", "BaseCycle", "CycleRepetition", "IsDynamicFlexRayFrame" }.Select(p => Value("LPDU_45_1_4", p)));
            Assert.Equal(false, Value("LPDU_1_0_1", "IsDynamicFlexRayFrame"));
            Assert.Equal(new[] { "FR_BrakeDiagnosis" }, Ids("LPDU_45_1_4", EElementType.ECUFrame, true));
            // The absolutely scheduled timing id adds the frame name before the same triple.
            Assert.Equal(new[] { "AST_FR_BrakeDiagnosis_45_1_4" }, Ids("LPDU_45_1_4", EElementType.ECUAbsolutelyScheduledTiming, true));
            // Sender and receiver are the ports that become the LPDU's parents.
            Assert.Equal(new[] { "OUT_Brake" }, Ids("LPDU_45_1_4", EElementType.OutPort, false));
            Assert.Equal(new[] { "IN_Engine" }, Ids("LPDU_45_1_4", EElementType.InPort, false));

            // Clearing leaves only the root, so the same reader and structure can take the next
            // import.
            m_Reader.ClearDataStructure();

            Assert.Equal(new[] { m_Network.GetRootElement().Id }, m_Network.Elements.Keys);

            // With a macrotick of 2 us the cycle still matches its segments: the action point difference counts in macroticks.
            m_Messages.Clear();
            // Macrotick 1 to 2, cycle 5000 to 10000, action point offset 2 to 3 and N-I-T 127 to
            // 126; the import must still finish and gdCycle must read 10000.
            Import(File.ReadAllText(SampleNode.Sample()).Replace("<flexray:MACROTICK>1<", "<flexray:MACROTICK>2<").Replace("<flexray:CYCLE>5000<", "<flexray:CYCLE>10000<")
                .Replace("<flexray:ACTION-POINT-OFFSET>2<", "<flexray:ACTION-POINT-OFFSET>3<").Replace("<flexray:N-I-T>127<", "<flexray:N-I-T>126<"));
            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            Assert.Equal(10000.0, Value("CL_Chassis", "gdCycle"));
        }

        [Fact]
        public void ReaderNamesTheFormatAndTheVersionsItsWorkerCreatorAccepts()
        {
            Assert.Equal(new[] { "FIBEX" }, m_Reader.GetSupportedFileFormats().Cast<string>());
            // The version query matches "fibex" in lower case, and an unknown format gives an
            // empty list rather than an exception.
            Assert.Equal(new[] { "1.1.5a", "1.2.0", "1.2.0a", "2.0.0", "2.0.0d", "2.0.0e", "2.0.1" }, m_Reader.GetSupportedFileFormatVersion("fibex").Cast<string>());
            Assert.Empty(m_Reader.GetSupportedFileFormatVersion("DBC"));
        }

        [Fact]
        public void StaticFrameLongerThanTheStaticPayloadFailsTheImportAndClearsTheData()
        {
            // A byte length of 16 instead of 8 makes a static frame longer than the static
            // payload, and the import throws ApplicationException.
            Assert.Throws<ApplicationException>(() => Import(File.ReadAllText(SampleNode.Sample()).Replace("<fx:BYTE-LENGTH>8</fx:BYTE-LENGTH>", "<fx:BYTE-LENGTH>16</fx:BYTE-LENGTH>")));

            // I880 comes before the format failure message, and the structure is cleared back to
            // its root.
            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.I880, MessageIDList.EIDImportFailedFormat }, m_Messages);
            Assert.Equal(new[] { m_Network.GetRootElement().Id }, m_Network.Elements.Keys);
        }

        [Fact]
        public void FlexRayNetworkIsImportedWithItsScheduleLinksAndLPDUs()
        {
            // A FIBEX 2.0 import adds a slot, base cycle and repetition suffix to frame and signal
            // instance ids, as in FR_EngineStatus_5_0_1.
            m_Reader.ImportECUNetwork(SampleNode.Sample("network_fibex20.xml"), "FIBEX");

            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            Assert.Equal("2.0.0e", Value(m_Network.GetRootElement().Id, "ECUNetworkFileVersion"));
            Assert.Equal(new[] { "CL_Chassis" }, Ids(m_Network.GetRootElement().Id, EElementType.Cluster, true));
            Assert.Equal(EProtocolType.FlexRay, Value("CL_Chassis", "Protocol"));
            Assert.Equal(3000.0, Value("CL_Chassis", "StaticPartLength"));
            Assert.Equal(new[] { "CH_A" }, Ids("CL_Chassis", EElementType.Channel, true));
            Assert.Equal(new[] { "ECU_Brake", "ECU_Engine" }, Ids("CL_Chassis", EElementType.ECU, true));

            // controllers and ports
            Assert.Equal(new[] { "CC_Engine" }, Ids("ECU_Engine", EElementType.CommunicationController, true));
            Assert.Equal(new[] { "CH_A" }, Ids("CC_Engine", EElementType.Channel, false));
            Assert.Equal("A", Value("CC_Engine", "pWakeupChannel"));
            Assert.Equal(new[] { "OP_Engine_EngineStatus" }, Ids("CC_Engine", EElementType.OutPort, true));
            Assert.Equal(new[] { "FR_BrakeDiag_70_0_4", "FR_BrakeStatus_12_1_2" }, Ids("OP_Brake_BrakeStatus", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "IP_Brake_EngineStatus" }, Ids("FR_EngineStatus_5_0_1", EElementType.InPort, false));
            Assert.Equal(new[] { "FR_BrakeDiag_70_0_4", "FR_BrakeStatus_12_1_2", "FR_EngineStatus_5_0_1" }, Ids("CH_A", EElementType.ECUFrame, true));

            // one frame per slot and cycle pattern; the key slot of the sending controller makes the startup sync frame
            Assert.Equal(new object[] { 5, 0, 1, EFrameTriggeringType.Static, true, true },
                new[] { "SlotId", "BaseCycle", "CycleRepetition", "FrameTriggeringType", "IsSyncFrame", "IsStartUpFrame" }.Select(p => Value("FR_EngineStatus_5_0_1", p)));
            Assert.Equal(new object[] { 70, 0, 4, EFrameTriggeringType.Periodic, false, EFrameContentType.Service },
                new[] { "SlotId", "BaseCycle", "CycleRepetition", "FrameTriggeringType", "IsSyncFrame", "FrameContentType" }.Select(p => Value("FR_BrakeDiag_70_0_4", p)));
            // Here the cyclic timing is a child element of the frame, whereas the 1.2 import keeps
            // these values on the frame.
            IElement cyclicTiming = m_Network.GetElement("FR_EngineStatus_5_0_1").GetChilds(EElementType.ECUCyclicTiming).Single();
            Assert.Equal(new object[] { 0.005, 0.0001 }, new[] { "RepeatingTimeRange", "RepeatingTimeRangeToleranceAbsolute" }.Select(p => cyclicTiming.GetParameter(p).Value));

            // signal instances, signals and codings
            Assert.Equal(new[] { "SI_CoolantTemp_5_0_1", "SI_EngineSpeed_5_0_1" }, Ids("FR_EngineStatus_5_0_1", EElementType.ECUSignalInstance, true));
            Assert.Equal(16u, Value("SI_CoolantTemp_5_0_1", "BitPosition"));
            Assert.Equal(new[] { "SIG_CoolantTemp" }, Ids("SI_CoolantTemp_5_0_1", EElementType.ECUSignal, false));
            Assert.Equal(40.0, Value("SIG_CoolantTemp", "CodedDefaultValue"));
            Assert.Equal(new[] { "COD_Speed" }, Ids("SIG_BrakePressure", EElementType.ECUCoding, true));
            Assert.Equal(16, Value("COD_Speed", "CodedBitLength"));
            // The conversion sits on a compu method child of the coding, not on the coding itself.
            IElement compuMethod = m_Network.GetElement("COD_Speed").GetChilds(EElementType.ECUCompuMethod).Single();
            Assert.Equal(ECodedToPhysConversionType.Linear, compuMethod.GetParameter("CodedToPhysConversionType").Value);
            Assert.Equal("1/min", compuMethod.GetParameter("UnitDisplayName").Value);

            // the LPDUs the node configuration works on, as after a FIBEX 1.2 import
            Assert.Equal(new[] { "LPDU_12_1_2", "LPDU_5_0_1", "LPDU_70_0_4" }, m_Network.GetElements(EElementType.ECULPDU).Select(e => e.Id).OrderBy(id => id));
            Assert.Equal(new object[] { 70, 2u, 0, 4, true },
                new[] { "SlotId", "PayloadLength", "BaseCycle", "CycleRepetition", "IsDynamicFlexRayFrame" }.Select(p => Value("LPDU_70_0_4", p)));
            Assert.Equal(false, Value("LPDU_5_0_1", "IsDynamicFlexRayFrame"));
            Assert.Equal(new[] { "FR_EngineStatus_5_0_1" }, Ids("LPDU_5_0_1", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "OP_Engine_EngineStatus" }, Ids("LPDU_5_0_1", EElementType.OutPort, false));
            Assert.Equal(new[] { "IP_Brake_EngineStatus" }, Ids("LPDU_5_0_1", EElementType.InPort, false));

            // With a macrotick of 2 us the cycle still matches its segments: the action point difference counts in macroticks.
            // A coding of a byte field type keeps its type and its signals.
            m_Reader.ClearDataStructure();
            m_Messages.Clear();
            // Besides the doubled macrotick and cycle, each A_UINT16 type in the text becomes
            // A_BYTEFIELD.
            Import(File.ReadAllText(SampleNode.Sample("network_fibex20.xml")).Replace("<flexray:MACROTICK>1<", "<flexray:MACROTICK>2<").Replace("<flexray:CYCLE>5000<", "<flexray:CYCLE>10000<")
                .Replace("\"A_UINT16\"", "\"A_BYTEFIELD\""));
            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            // Reads 6000 here against 3000 with the original macrotick.
            Assert.Equal(6000.0, Value("CL_Chassis", "StaticPartLength"));
            Assert.Equal(EDataTypes.ByteField, Value("COD_Speed", "CodedDataType"));
            // The byte field coding stays linked to both signals that use it.
            Assert.Equal(new[] { "SIG_BrakePressure", "SIG_EngineSpeed" }, Ids("COD_Speed", EElementType.ECUSignal, false));
        }

        [Fact]
        public void CanNetworkIsImportedWithItsIdentifiers()
        {
            m_Reader.ImportECUNetwork(SampleNode.Sample("network_can.xml"), "FIBEX");

            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            Assert.Equal(EProtocolType.CAN, Value("CL_BodyCAN", "Protocol"));
            Assert.Equal(new[] { "CH_BodyCAN" }, Ids("CL_BodyCAN", EElementType.Channel, true));
            Assert.Equal(new[] { "ECU_BodyController", "ECU_DoorModule" }, Ids("CL_BodyCAN", EElementType.ECU, true));
            Assert.Equal(new object[] { EProtocolType.CAN, 13u, 2u, 1u, 1u },
                new[] { "Protocol", "TIME_SEG0", "TIME_SEG1", "SYNC_JUMP_WIDTH", "NUMBER_OF_SAMPLES" }.Select(p => Value("CC_DoorModule", p)));

            // one frame per identifier, cyclic or sent on event
            Assert.Equal(new[] { "FR_DoorStatus_801", "FR_LockCommand_418381856" }, Ids("CH_BodyCAN", EElementType.ECUFrame, true));
            // CAN frame ids end in their identifier; 801 leaves CANExtendedAddressing null, while
            // 418381856, above the 11-bit maximum of 2047, is marked true.
            Assert.Equal(new object[] { "801", null, 2, EFrameTriggeringType.Predefined },
                new[] { "CANIdentifier", "CANExtendedAddressing", "PayloadLength", "FrameTriggeringType" }.Select(p => Value("FR_DoorStatus_801", p)));
            Assert.Equal(new object[] { "418381856", true, 1, EFrameTriggeringType.Spontaneous },
                new[] { "CANIdentifier", "CANExtendedAddressing", "PayloadLength", "FrameTriggeringType" }.Select(p => Value("FR_LockCommand_418381856", p)));
            // A frame sent on event gets an event controlled timing child holding the debounce
            // time.
            Assert.Equal(0.02, m_Network.GetElement("FR_LockCommand_418381856").GetChilds(EElementType.ECUEventControlledTiming).Single().GetParameter("DebounceTimeRange").Value);

            // senders, receivers and signal instances
            Assert.Equal(new[] { "OP_Door_DoorStatus" }, Ids("FR_DoorStatus_801", EElementType.OutPort, false));
            Assert.Equal(new[] { "IP_Body_DoorStatus" }, Ids("FR_DoorStatus_801", EElementType.InPort, false));
            Assert.Equal(new[] { "CC_BodyController" }, Ids("OP_Body_LockCommand", EElementType.CommunicationController, false));
            Assert.Equal(new[] { "SI_DoorOpen_801", "SI_WindowPosition_801" }, Ids("FR_DoorStatus_801", EElementType.ECUSignalInstance, true));
            Assert.Equal(8u, Value("SI_WindowPosition_801", "BitPosition"));
            Assert.Equal(new[] { "COD_Byte" }, Ids("SIG_WindowPosition", EElementType.ECUCoding, true));
            // A CAN import builds no LPDUs.
            Assert.Empty(m_Network.GetElements(EElementType.ECULPDU));
        }

        [Fact]
        public void SignalBeyondTheEndOfItsFrameFailsTheImportAndClearsTheData()
        {
            // Moving a signal from bit 8 to 12 pushes it past the end of its frame; the import
            // throws and sends the coded length message before the format failure.
            Assert.Throws<ApplicationException>(() => Import(File.ReadAllText(SampleNode.Sample("network_can.xml")).Replace("<fx:BIT-POSITION>8</fx:BIT-POSITION>", "<fx:BIT-POSITION>12</fx:BIT-POSITION>")));

            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.M_ID_IMPORT_WRONG_PDUCODEDLENGTH, MessageIDList.EIDImportFailedFormat }, m_Messages);
            Assert.Equal(new[] { m_Network.GetRootElement().Id }, m_Network.Elements.Keys);
        }
    }
}
