/*
 * Checks, with xUnit, the node data that the manager builds from a sample network, and the
 * hardware and signal configuration supporter it hands out. The constructor takes every field from
 * one fresh sample. xUnit constructs the class anew for each fact, so a change a test makes, such
 * as the shortened cycle or the changed key slot type, stays within that test. Each fact acts
 * through the supporter, then reads the outcome back from the node structure, the network
 * structure or the collected messages.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    /// <summary>
    /// The node manager as DataManager creates it, on the FIBEX 1.2 sample network, after RefreshAfterECUNetworkRead.
    /// </summary>
    public class NodeManagerTests
    {
        /// <summary>
        /// Messages reported by the sample; a test clears it before listing violations so that only
        /// messages from that listing are matched.
        /// </summary>
        private readonly List<string> m_Messages;
        private readonly DataStructure m_Network;
        private readonly DataStructure m_Node;
        private readonly IdSPACENodeConfigurationSupporter m_Supporter;
        /// <summary>
        /// Name of the node under test; it is the first argument of each supporter call and the key
        /// for looking up its element.
        /// </summary>
        private readonly string m_HILNode;

        public NodeManagerTests()
        {
            SampleNode sample = new SampleNode();
            m_Messages = sample.Messages;
            m_Network = sample.Network;
            m_Node = sample.Node;
            m_Supporter = sample.Manager.GetdSPACENodeConfigurationSupporter();
            m_HILNode = sample.HILNode;
        }

        [Fact]
        public void RefreshAfterECUNetworkReadBuildsTheNodeGerm()
        {
            IElement root = m_Node.GetRootElement();
            IElement cluster = Assert.Single(root.GetChilds(EElementType.Cluster));
            Assert.Equal("ChassisFlexRay", cluster.ShortName);
            // The node cluster's gdCycle must equal the one on the network cluster CL_Chassis,
            // while gdBit is checked against a literal 0.1.
            Assert.Equal(m_Network.GetElement("CL_Chassis").GetParameter("gdCycle").Value, cluster.GetParameter("gdCycle").Value);
            Assert.Equal(0.1, cluster.GetParameter("gdBit").Value);
            Assert.NotNull(root.GetParameter("DataManagerAssemblyVersion").Value);

            IList<IElement> ecus = cluster.GetChilds(EElementType.ECU);
            // The three ECUs are compared by position, so their order is part of what is checked;
            // the first, torneTecNode, starts with no board.
            Assert.Equal(new[] { "torneTecNode", "EngineControl", "BrakeControl" }, new[] { ecus[0].ShortName, ecus[1].ShortName, ecus[2].ShortName });
            Assert.Equal(ESupportedBoardType.type_None, ecus[0].GetParameter("BoardType").Value);
        }

        [Fact]
        public void HardwareIsOfferedSetAndCheckedAndWhatTheBoardDoesNotSupportIsRejected()
        {
            // Choices narrow step by step: processor boards, then IO boards per processor board,
            // then controllers per board pair; an unoffered board such as DS1401, or a pair with
            // no controllers, gives an empty list, not an exception.
            Assert.Equal(new[] { ESupportedBoardType.DS1006, ESupportedBoardType.DS1006Quad, ESupportedBoardType.DS1006Method3 },
                m_Supporter.GetSupportedProcessorBoards());
            Assert.Equal(new[] { ESupportedIOBoardType.DS2210, ESupportedIOBoardType.No }, m_Supporter.GetSupportedIOBoards(ESupportedBoardType.DS1006));
            Assert.Empty(m_Supporter.GetSupportedIOBoards(ESupportedBoardType.DS1401));
            Assert.Equal(new[] { ESupportedCCType.DS2210_FLEXRAY_4CHN }, m_Supporter.GetSupportedCCs(ESupportedBoardType.DS1006, ESupportedIOBoardType.No));
            Assert.Empty(m_Supporter.GetSupportedCCs(ESupportedBoardType.DS1006Method3, ESupportedIOBoardType.No));

            // Setting DS2210 with the 8-channel controller stores the IO board and adds exactly
            // one ground state task to the node.
            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_8CHN, false);
            IElement node = m_Node.GetElement(m_HILNode);
            Assert.Equal(ESupportedIOBoardType.DS2210, node.GetParameter("IOBoardType").Value);
            Assert.Equal("Synchronization task", Assert.Single(node.GetChilds(EElementType.HILGroundStateTask)).ShortName);

            // A different but fitting choice, DS1006Quad with no IO board, is reported Compatible
            // and its listing writes no message.
            Assert.Equal(EBoardTypeCompatibilityLevel.Compatible,
                m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006Quad, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN));
            m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006Quad, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN);
            Assert.Empty(m_Messages);

            // Each combination here is rejected with ArgumentException; DS2212 is not offered for
            // DS1006, and the 8-channel controller is not offered for DS1006 without an IO board.
            // The checks after them show the earlier settings are kept.
            Assert.Throws<ArgumentException>(() => m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006Method3, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_4CHN, true));
            Assert.Throws<ArgumentException>(() => m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_8CHN));
            Assert.Throws<ArgumentException>(() => m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2212, ESupportedCCType.No));
            Assert.Equal(ESupportedIOBoardType.DS2210, node.GetParameter("IOBoardType").Value);
            Assert.Equal(ESupportedCCType.DS2210_FLEXRAY_8CHN, node.GetParameter("CCType").Value);

            // A cycle too short for the ground state task: the choice does not fit, and the violation is listed.
            m_Network.GetElement("CL_Chassis").GetParameter("gdCycle").Value = 60.0;
            // Changing gdCycle on the network side alone is enough to turn this check to
            // Incompatible.
            Assert.Equal(EBoardTypeCompatibilityLevel.Incompatible,
                m_Supporter.CheckConfigurationAgainstHardware(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN));
            m_Messages.Clear();
            m_Supporter.ListConfigurationViolations(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.No, ESupportedCCType.DS2210_FLEXRAY_4CHN);
            // A violation is written as one message: a number, then the board, IO board and
            // controller names, comma separated.
            Assert.Contains("307: DS1006, No, DS2210_FLEXRAY_4CHN", m_Messages);
        }

        [Fact]
        public void SyncAndStartUpSyncFramesTheNodeSendsAreCounted()
        {
            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_4CHN, false);
            // The engine's start-up sync frame sent by the node (two signals, two ports), the brake's only monitored.
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_CoolantTemperature", "OUT_Engine");
            m_Supporter.AssignSignalToMonitoring(m_HILNode, "SI_BrakeTorque", "IN_Engine");
            // The two engine signals share one frame, so it counts once, and the monitored brake
            // signal adds no frame.
            Assert.Equal(0u, m_Supporter.GetNumberOfSyncFrames(m_HILNode));
            Assert.Equal(1u, m_Supporter.GetNumberOfStartUpSyncFrames(m_HILNode));

            // The key slot used for sync only.
            m_Node.GetElement("FR_EngineStatus").GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Sync;
            // Setting FR_EngineStatus to Sync moves that one frame from the start-up count to the
            // sync count, so here the key slot type decides which total includes it.
            Assert.Equal(1u, m_Supporter.GetNumberOfSyncFrames(m_HILNode));
            Assert.Equal(0u, m_Supporter.GetNumberOfStartUpSyncFrames(m_HILNode));
        }
    }
}
