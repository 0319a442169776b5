using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.torneTecNodeManager;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    /// <summary>
    /// The node manager as DataManager creates it, on an ECU network, after RefreshAfterECUNetworkRead.
    /// </summary>
    public class NodeManagerTests
    {
        private readonly List<string> m_Messages = new List<string>();
        private readonly DataStructure m_Network;
        private readonly DataStructure m_Node;
        private readonly IdSPACENodeConfigurationSupporter m_Supporter;
        private readonly string m_HILNode;

        public NodeManagerTests()
        {
            m_Network = new DataStructure(EDataStructureType.ECUNetwork, Send);
            m_Node = new DataStructure(EDataStructureType.torneTecNode, Send);
            torneTecNodeConfigurationManager manager = new torneTecNodeConfigurationManager(Send);
            manager.SetDataStructuresReferences(m_Network, m_Node);
            BuildNetwork();
            manager.RefreshAfterECUNetworkRead();
            m_Supporter = manager.GetdSPACENodeConfigurationSupporter();
            m_HILNode = m_Node.GetRootElement().GetChilds(EElementType.Cluster)[0].GetChilds(EElementType.ECU)[0].Id;
        }

        private void Send(MessageIDList id, MessagePriority priority, object sender, params object[] arguments)
        {
            m_Messages.Add(id + ": " + string.Join(", ", arguments ?? new object[0]));
        }

        /// <summary>
        /// One FlexRay cluster and channel, two ECUs with a CC and an out port each, four frames:
        /// a startup sync frame, two sync frames and a plain one.
        /// </summary>
        private void BuildNetwork()
        {
            IElement cluster = m_Network.CreateElement("cluster", EElementType.Cluster);
            cluster.GetParameter("ShortName").Value = "FlexRayCluster";
            cluster.GetParameter("Speed").Value = 10000000.0;
            cluster.GetParameter("gdMacrotick").Value = 1.0;
            cluster.GetParameter("gdStaticSlot").Value = 50u;
            cluster.GetParameter("gNumberOfStaticSlots").Value = 60u;
            cluster.GetParameter("gdMinislot").Value = 5u;
            cluster.GetParameter("gNumberOfMinislots").Value = 300u;
            cluster.GetParameter("gdCycle").Value = 5000.0;
            m_Network.ConnectElements(m_Network.GetRootElement().Id, "cluster");
            m_Network.CreateElement("channel", EElementType.Channel).GetParameter("FlexRayChannelName").Value = "A";
            m_Network.ConnectElements("cluster", "channel");
            foreach (string ecu in new[] { "ECU1", "ECU2" })
            {
                m_Network.CreateElement(ecu, EElementType.ECU).GetParameter("ShortName").Value = ecu;
                m_Network.ConnectElements("cluster", ecu);
                m_Network.CreateElement(ecu + "CC", EElementType.CommunicationController);
                m_Network.ConnectElements(ecu, ecu + "CC");
                m_Network.ConnectElements("channel", ecu + "CC");
                m_Network.CreateElement(ecu + "Out", EElementType.OutPort);
                m_Network.ConnectElements(ecu, ecu + "Out");
            }
            AddFrame("Frame1", 1, "ECU1Out", true, true);
            AddFrame("Frame2", 2, "ECU2Out", true, false);
            AddFrame("Frame3", 3, "ECU1Out", true, false);
            AddFrame("Frame4", 4, "ECU2Out", false, false);
        }

        private void AddFrame(string id, int slotId, string port, bool isSync, bool isStartUp)
        {
            IElement frame = m_Network.CreateElement(id, EElementType.ECUFrame);
            frame.GetParameter("ShortName").Value = id;
            frame.GetParameter("SlotId").Value = slotId;
            frame.GetParameter("IsSyncFrame").Value = isSync;
            frame.GetParameter("IsStartUpFrame").Value = isStartUp;
            m_Network.ConnectElements("channel", id);
            m_Network.ConnectElements(port, id);
        }

        [Fact]
        public void RefreshAfterECUNetworkReadBuildsTheNodeGerm()
        {
            IElement root = m_Node.GetRootElement();
            IElement cluster = Assert.Single(root.GetChilds(EElementType.Cluster));
            Assert.Equal("FlexRayCluster", cluster.ShortName);
            Assert.Equal(5000.0, cluster.GetParameter("gdCycle").Value);
            Assert.Equal(1e-7, (double)cluster.GetParameter("gdBit").Value, 12);
            Assert.NotNull(root.GetParameter("DataManagerAssemblyVersion").Value);

            IList<IElement> ecus = cluster.GetChilds(EElementType.ECU);
            Assert.Equal(new[] { "torneTecNode", "ECU1", "ECU2" }, new[] { ecus[0].ShortName, ecus[1].ShortName, ecus[2].ShortName });
            Assert.Equal(ESupportedBoardType.type_None, ecus[0].GetParameter("BoardType").Value);
        }

        [Fact]
        public void HardwareIsOfferedSetAndCheckedAndWhatTheBoardDoesNotSupportIsRejected()
        {
            Assert.Equal(new[] { ESupportedBoardType.DS1006, ESupportedBoardType.DS1006Quad, ESupportedBoardType.DS1006Method3 },
                m_Supporter.GetSupportedProcessorBoards());
            Assert.Equal(new[] { ESupportedIOBoardType.DS2210, ESupportedIOBoardType.No }, m_Supporter.GetSupportedIOBoards(ESupportedBoardType.DS1006));
            Assert.Empty(m_Supporter.GetSupportedIOBoards(ESupportedBoardType.DS1401));
            Assert.Equal(new[] { ESupportedCCType.DS2210_FLEXRAY_4CHN }, m_Supporter.GetSupportedCCs(ESupportedBoardType.DS1006, ESupportedIOBoardType.No));
            Assert.Empty(m_Supporter.GetSupportedCCs(ESupportedBoardType.DS1006Method3, ESupportedIOBoardType.No));

            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_8CHN, false);
            IElement node = m_Node.GetElement(m_HILNode);
            Assert.Equal(ESupportedIOBoardType.DS2210, node.GetParameter("IOBoardType").Value);
            Assert.Equal("Synchronization task", Assert.Single(node.GetChilds(EElementType.HILGroundStateTask)).ShortName);

            Assert.Equal(EBoardTypeCompatibilityLevel.Compatible,
                m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006Quad, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN));
            m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006Quad, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN);
            Assert.Empty(m_Messages);

            Assert.Throws<ArgumentException>(() => m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006Method3, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_4CHN, true));
            Assert.Throws<ArgumentException>(() => m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_8CHN));
            Assert.Throws<ArgumentException>(() => m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2212, ESupportedCCType.No));
            Assert.Equal(ESupportedIOBoardType.DS2210, node.GetParameter("IOBoardType").Value);
            Assert.Equal(ESupportedCCType.DS2210_FLEXRAY_8CHN, node.GetParameter("CCType").Value);

            // A cycle too short for the ground state task: the choice does not fit, and the violation is listed.
            m_Network.GetElement("cluster").GetParameter("gdCycle").Value = 60.0;
            Assert.Equal(EBoardTypeCompatibilityLevel.Incompatible,
                m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN));
            m_Messages.Clear();
            m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN);
            Assert.Contains("307: DS1006, No, DS2210_FLEXRAY_4CHN", m_Messages);
        }

        [Fact]
        public void SyncAndStartUpSyncFramesOfTheNetworkAreCounted()
        {
            Assert.Equal(2u, m_Supporter.GetNumberOfSyncFrames(m_HILNode));
            Assert.Equal(1u, m_Supporter.GetNumberOfStartUpSyncFrames(m_HILNode));
        }
    }
}
