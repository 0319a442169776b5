using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    public class ImportFibex12Tests
    {
        private readonly List<MessageIDList> m_Messages = new List<MessageIDList>();
        private readonly DataStructure m_Network;
        private readonly ECUNetworkFileReader m_Reader;

        public ImportFibex12Tests()
        {
            SendMessage send = (id, priority, sender, arguments) => m_Messages.Add(id);
            m_Network = new DataStructure(EDataStructureType.ECUNetwork, send);
            m_Reader = new ECUNetworkFileReader(send);
            m_Reader.SetDataStructuresReferences(m_Network);
        }

        private static string TempFile(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file, text);
            return file;
        }

        private IEnumerable<string> Ids(string elementId, EElementType type, bool children)
        {
            IElement element = m_Network.GetElement(elementId);
            return (children ? element.GetChilds(type) : element.GetParents(type)).Select(e => e.Id).OrderBy(id => id);
        }

        private object Value(string elementId, string parameter)
        {
            return m_Network.GetElement(elementId).GetParameter(parameter).Value;
        }

        [Fact]
        public void Fibex12NetworkIsImportedWithItsLinksAndThenCleared()
        {
            m_Reader.ImportECUNetwork(SampleNode.Sample(), "FIBEX");

            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.EIDImportFinished }, m_Messages);
            Assert.Equal("1.2.0", m_Network.GetRootElement().GetParameter("ECUNetworkFileVersion").Value);
            Assert.Equal(new[] { "CL_Chassis" }, Ids(m_Network.GetRootElement().Id, EElementType.Cluster, true));
            Assert.Equal(new[] { "CH_A" }, Ids("CL_Chassis", EElementType.Channel, true));
            Assert.Equal(new[] { "ECU_Brake", "ECU_Engine" }, Ids("CL_Chassis", EElementType.ECU, true));
            Assert.Equal(40u, Value("CL_Chassis", "gNumberOfStaticSlots"));
            Assert.Equal(4u, Value("CL_Chassis", "gPayloadLengthStatic"));
            Assert.Equal(960.0, Value("CL_Chassis", "StaticPartLength"));
            Assert.Equal('A', Value("CH_A", "FlexRayChannelName"));

            // controllers, ports and what they send and receive
            Assert.Equal(new[] { "CC_Engine" }, Ids("ECU_Engine", EElementType.CommunicationController, true));
            Assert.Equal(new[] { "CH_A" }, Ids("CC_Engine", EElementType.Channel, false));
            Assert.Equal(1u, Value("CC_Engine", "pKeySlotId"));
            Assert.Equal(new[] { "OUT_Engine" }, Ids("CC_Engine", EElementType.OutPort, true));
            Assert.Equal(new[] { "IN_Engine" }, Ids("CC_Engine", EElementType.InPort, true));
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

            // signal instances, signals and codings
            Assert.Equal(16u, Value("SI_CoolantTemperature", "BitPosition"));
            Assert.Equal(8u, Value("SI_BrakeFaultCode", "BitPosition"));
            Assert.Equal(EEndianessType.Little, Value("SI_CoolantTemperature", "Endianess"));
            Assert.Equal(new[] { "SIG_CoolantTemperature" }, Ids("SI_CoolantTemperature", EElementType.ECUSignal, false));
            Assert.Equal(new[] { "COD_Temperature" }, Ids("SIG_CoolantTemperature", EElementType.ECUCoding, true));
            Assert.Equal(new object[] { EDataTypes.UInt8, 8, ECodedToPhysConversionType.Linear, "-40", "1", "degC" },
                new[] { "CodedDataType", "CodedBitLength", "CodedToPhysConversionType", "N0", "N1", "UnitDisplayName" }.Select(p => Value("COD_Temperature", p)));
            Assert.Equal(true, Value("COD_EngineSpeed", "IsPhysicalDataTypeUsable"));
            Assert.Equal(ECodedToPhysConversionType.Identical, Value("COD_FaultCode", "CodedToPhysConversionType"));

            // one LPDU per slot and cycle pattern, linked to its frame, timing, sender and receiver
            Assert.Equal(new[] { "LPDU_1_0_1", "LPDU_2_0_1", "LPDU_45_1_4", "LPDU_50_0_2" }, m_Network.GetElements(EElementType.ECULPDU).Select(e => e.Id).OrderBy(id => id));
            Assert.Equal(new object[] { 45, 16u, 1, 4, true },
                new[] { "SlotId", "PayloadLength", "BaseCycle", "CycleRepetition", "IsDynamicFlexRayFrame" }.Select(p => Value("LPDU_45_1_4", p)));
            Assert.Equal(false, Value("LPDU_1_0_1", "IsDynamicFlexRayFrame"));
            Assert.Equal(new[] { "FR_BrakeDiagnosis" }, Ids("LPDU_45_1_4", EElementType.ECUFrame, true));
            Assert.Equal(new[] { "AST_FR_BrakeDiagnosis_45_1_4" }, Ids("LPDU_45_1_4", EElementType.ECUAbsolutelyScheduledTiming, true));
            Assert.Equal(new[] { "OUT_Brake" }, Ids("LPDU_45_1_4", EElementType.OutPort, false));
            Assert.Equal(new[] { "IN_Engine" }, Ids("LPDU_45_1_4", EElementType.InPort, false));

            m_Reader.ClearDataStructure();

            Assert.Equal(new[] { m_Network.GetRootElement().Id }, m_Network.Elements.Keys);
        }

        [Fact]
        public void ReaderNamesTheFormatAndTheVersionsItsWorkerCreatorAccepts()
        {
            Assert.Equal(new[] { "FIBEX" }, m_Reader.GetSupportedFileFormats().Cast<string>());
            Assert.Equal(new[] { "1.1.5a", "1.2.0", "1.2.0a", "2.0.0", "2.0.0d", "2.0.0e", "2.0.1" }, m_Reader.GetSupportedFileFormatVersion("fibex").Cast<string>());
            Assert.Empty(m_Reader.GetSupportedFileFormatVersion("DBC"));
        }

        [Fact]
        public void StaticFrameLongerThanTheStaticPayloadFailsTheImportAndClearsTheData()
        {
            string file = TempFile(File.ReadAllText(SampleNode.Sample()).Replace("<fx:BYTE-LENGTH>8</fx:BYTE-LENGTH>", "<fx:BYTE-LENGTH>16</fx:BYTE-LENGTH>"));
            try
            {
                Assert.Throws<ApplicationException>(() => m_Reader.ImportECUNetwork(file, "FIBEX"));
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(new[] { MessageIDList.EIDImportStarted, MessageIDList.I880, MessageIDList.EIDImportFailedFormat }, m_Messages);
            Assert.Equal(new[] { m_Network.GetRootElement().Id }, m_Network.Elements.Keys);
        }

        [Fact]
        public void FileInfoTakesTheBusTypeFromTheClusters()
        {
            string canFile = TempFile("<fx:FIBEX xmlns:fx=\"http://www.asam.net/xml/fbx\" VERSION=\"2.0.1\"><fx:ELEMENTS><fx:CLUSTERS><fx:CLUSTER ID=\"CL\">"
                + "<fx:PROTOCOL>CAN</fx:PROTOCOL></fx:CLUSTER></fx:CLUSTERS></fx:ELEMENTS></fx:FIBEX>");
            var creator = new ECUNetworkFIBEXReaderWorkerCreator((id, priority, sender, arguments) => { });
            try
            {
                Assert.Equal(EProtocolType.CAN, creator.CollectECUNetworkFileInfo(canFile).ECUNetworkFileBusType);
                Assert.Equal(EProtocolType.FlexRay, creator.CollectECUNetworkFileInfo(SampleNode.Sample()).ECUNetworkFileBusType);
            }
            finally
            {
                File.Delete(canFile);
            }
        }
    }
}
