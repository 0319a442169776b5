using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.torneTecNodeManager;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    /// <summary>
    /// The configuration wizard as the node manager creates it, on the FIBEX 1.2 sample network: the HIL node simulates
    /// EngineControl's EngineStatus (static slot 1, a startup-sync frame) and monitors BrakeControl's BrakeStatus
    /// (static slot 2, a startup-sync frame) and BrakeDiagnosis (dynamic slot 45).
    /// </summary>
    public class WizardTests
    {
        private readonly List<string> m_Messages;
        private readonly DataStructure m_Network;
        private readonly DataStructure m_Node;
        private readonly torneTecNodeConfigurationManager m_Manager;
        private readonly IdSPACENodeConfigurationSupporter m_Supporter;
        private readonly IdSPACENodeConfigurationWizard m_Wizard;
        private readonly IdSPACENodeConsistencyChecker m_Checker;
        private readonly string m_HILNode;

        /// <summary>
        /// xUnit creates an instance per test, so each test starts from a freshly read,
        /// unconfigured network.
        /// </summary>
        public WizardTests() : this(File.ReadAllText(SampleNode.Sample()))
        {
        }

        /// <summary>
        /// Lets a test build a second fixture over edited FIBEX text. The reader takes a path, so
        /// the text goes through a temporary file, which is deleted once SampleNode has imported
        /// it.
        /// </summary>
        private WizardTests(string fibex)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, fibex);
            SampleNode sample = new SampleNode(null, file);
            File.Delete(file);
            m_Messages = sample.Messages;
            m_Network = sample.Network;
            m_Node = sample.Node;
            m_Manager = sample.Manager;
            m_Supporter = sample.Manager.GetdSPACENodeConfigurationSupporter();
            m_Wizard = sample.Manager.GetdSPACENodeConfigurationWizard();
            m_Checker = sample.Manager.GetdSPACENodeConsistencyChecker();
            m_HILNode = sample.HILNode;
        }

        /// <summary>
        /// Chooses the hardware, then the CC chip as the console's "set &lt;node&gt; CCType &lt;chip&gt;" does, and simulates
        /// and monitors the signals.
        /// </summary>
        private void Configure(ESupportedCCType chip)
        {
            // The hardware is set with the DS2210 chip first, and only then is the chip parameter
            // overwritten directly.
            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_8CHN, false);
            m_Node.GetElement(m_HILNode).GetParameter("CCType").Value = chip;
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_CoolantTemperature", "OUT_Engine");
            m_Supporter.AssignSignalToMonitoring(m_HILNode, "SI_BrakeTorque", "IN_Engine");
            m_Supporter.AssignSignalToMonitoring(m_HILNode, "SI_BrakeFaultCode", "IN_Engine");
        }

        /// <summary>
        /// Single throws unless exactly one task of the type exists, so a lookup also checks that
        /// the type is unique.
        /// </summary>
        private IElement Task(ECommunciationTaskType type)
        {
            return m_Node.GetElement(m_HILNode).GetChilds(EElementType.HILCommunicationTask)
                .Single(task => (ECommunciationTaskType)task.GetParameter("TaskType").Value == type);
        }

        /// <summary>
        /// The signal instance must hang under exactly one out or in port.
        /// </summary>
        private IElement Port(string signalInstance)
        {
            IElement instance = m_Node.GetElement(signalInstance);
            return instance.GetParents(EElementType.HILOutPort).Concat(instance.GetParents(EElementType.HILInPort)).Single();
        }

        private object Buffer(string id, string parameter)
        {
            return m_Node.GetElement(id).GetParameter(parameter).Value;
        }

        [Fact]
        public void TasksAreCreatedForTheFramesTimedInTheirPartOfTheCycleAndFoundAgain()
        {
            Configure(ESupportedCCType.ERay);
            // Before the wizard runs there is exactly one synchronization task, with a WCET of 44
            // us.
            IElement synchronization = Assert.Single(m_Node.GetElements(EElementType.HILGroundStateTask));
            Assert.Equal(44u, synchronization.GetParameter("WCET").Value);
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);

            // The synchronization task takes longer with each task and still ends 32 us before the cycle end (DS1006).
            Assert.Equal(45u, synchronization.GetParameter("WCET").Value);
            // 5000 - 32 - 45 = 4923 us.
            Assert.Equal(5000u - 32u - 45u, synchronization.GetParameter("Offset").Value);
            // Static frames are exchanged in the dynamic part, dynamic ones in the static part; nothing is delivered dynamically.
            IElement deliver = Task(ECommunciationTaskType.StaticDeliver);
            IElement fetch = Task(ECommunciationTaskType.StaticFetch);
            IElement dynamicFetch = Task(ECommunciationTaskType.DynamicFetch);
            // There are three tasks and no DynamicDeliver, because the only simulated frame is
            // static.
            Assert.Equal(3, m_Node.GetElements(EElementType.HILCommunicationTask).Count);
            Assert.Equal(new[] { Port("SI_EngineSpeed"), Port("SI_CoolantTemperature") }, deliver.GetChilds(EElementType.HILOutPort));
            Assert.Equal(new[] { Port("SI_BrakeTorque") }, fetch.GetChilds(EElementType.HILInPort));
            Assert.Equal(new[] { Port("SI_BrakeFaultCode") }, dynamicFetch.GetChilds(EElementType.HILInPort));
            // The static part lasts 960 us; the fetch waits one and a half static slots (36 us) after it.
            Assert.Equal(996u, fetch.GetParameter("Offset").Value);
            Assert.True((uint)deliver.GetParameter("Offset").Value + (uint)deliver.GetParameter("WCET").Value <= 4860u - 10u);
            Assert.True(m_Checker.CheckConfigurationConsistency(false));

            // A second run, also after the references were set again as on a project load, finds the same tasks.
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);
            m_Manager.SetDataStructuresReferences(m_Network, m_Node);
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);
            // Compares element identity, so the first run's task objects must be kept and not
            // replaced by equal ones.
            Assert.Equal(new[] { deliver, fetch, dynamicFetch }, m_Node.GetElements(EElementType.HILCommunicationTask));
            Assert.Equal(new[] { Port("SI_EngineSpeed"), Port("SI_CoolantTemperature") }, deliver.GetChilds(EElementType.HILOutPort));
            Assert.True(m_Checker.CheckConfigurationConsistency(false));
        }

        [Fact]
        public void ASignalIsAssignedToTheWizardTaskOfItsFrame()
        {
            Configure(ESupportedCCType.ERay);
            m_Wizard.AutomaticallyAssignSignalToTask(m_HILNode, "SI_BrakeFaultCode", Port("SI_BrakeFaultCode").Id);

            // Only the task for this signal's frame is created, not the full set.
            IElement task = Assert.Single(m_Node.GetElements(EElementType.HILCommunicationTask));
            Assert.Equal(ECommunciationTaskType.DynamicFetch, task.GetParameter("TaskType").Value);
            Assert.Equal(new[] { Port("SI_BrakeFaultCode") }, task.GetChilds(EElementType.HILInPort));
            Assert.True(m_Checker.CheckConfigurationConsistency(false));
        }

        /// <summary>
        /// The columns give the buffer numbers of EngineStatus, BrakeStatus and BrakeDiagnosis,
        /// then the buffer count and the termination mode.
        /// </summary>
        [Theory]
        // E-Ray: received key slot frames first, then the static part's and the dynamic part's buffers.
        [InlineData(ESupportedCCType.ERay, 1, 0, 2, 128u, 0u)]
        // MFR4200: buffers counted only, in the order of their slots.
        [InlineData(ESupportedCCType.MFR4200, 0, 1, 2, 59u, 0u)]
        // MFR4300: the 8-word segment (BrakeDiagnosis) before the 4-word one, transmit buffers first in each.
        [InlineData(ESupportedCCType.MFR4300, 1, 2, 0, 120u, 1u)]
        public void FramesGetBuffersInOneCCOfTheChosenChip(ESupportedCCType chip, int engineStatus, int brakeStatus, int brakeDiagnosis, uint buffers, uint terminationMode)
        {
            Configure(chip);
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);
            m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode);

            IElement cc = Assert.Single(m_Node.GetElement(m_HILNode).GetChilds(EElementType.CommunicationController));
            Assert.Equal(chip, cc.GetParameter("CCType").Value);
            Assert.Equal(buffers, cc.GetParameter("BuffersNumber").Value);
            Assert.Equal(terminationMode, cc.GetParameter("TerminationMode").Value);
            Assert.Equal("ChassisChannelA", Assert.Single(cc.GetParents(EElementType.Channel)).ShortName);
            // The simulated EngineControl sends its startup-sync frame in slot 1.
            Assert.Equal(1u, cc.GetParameter("pKeySlotId").Value);
            // Convert.ToInt32 keeps the comparison independent of the numeric type the parameter
            // stores.
            Assert.Equal(new[] { engineStatus, brakeStatus, brakeDiagnosis },
                new[] { "OutBuffer_1_LPDU_1_0_1", "InBuffer_1_LPDU_2_0_1", "InBuffer_1_LPDU_45_1_4" }.Select(id => Convert.ToInt32(Buffer(id, "BufferNumber"))));
            Assert.Equal(3, cc.GetChilds(EElementType.HILCCBuffer).Count);
            // The channel is stored as a char, so a string "A" would not be equal.
            Assert.Equal('A', Buffer("InBuffer_1_LPDU_45_1_4", "Channel"));
            Assert.Equal(8, Buffer("InBuffer_1_LPDU_45_1_4", "PayloadLength"));
            Assert.True(m_Checker.CheckConfigurationConsistency(false));
        }

        [Fact]
        public void EachTransmittedKeySlotGetsItsOwnCC()
        {
            // The node simulates both ECUs: it sends both startup-sync frames, and a dynamic frame.
            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_8CHN, false);
            m_Node.GetElement(m_HILNode).GetParameter("CCType").Value = ESupportedCCType.MFR4200;
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_BrakeTorque", "OUT_Brake");
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_BrakeFaultCode", "OUT_Brake");
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);
            Assert.NotNull(Task(ECommunciationTaskType.DynamicDeliver));
            m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode);

            IList<IElement> ccs = m_Node.GetElement(m_HILNode).GetChilds(EElementType.CommunicationController);
            // The CCs come in key slot order. The slot 1 CC carries EngineStatus and the dynamic
            // BrakeDiagnosis (2 buffers), and the slot 2 CC carries BrakeStatus (1 buffer).
            Assert.Equal(new object[] { 1u, 2u }, ccs.Select(cc => cc.GetParameter("pKeySlotId").Value));
            Assert.Equal(new[] { 2, 1 }, ccs.Select(cc => cc.GetChilds(EElementType.HILCCBuffer).Count));
            // Only the CC that sends the dynamic frame has a dynamic payload and a latest transmission start.
            Assert.Equal(new object[] { 8u, 0u }, ccs.Select(cc => cc.GetParameter("pPayloadLengthDynMax").Value));
            // ccs[0] is the CC that sends the dynamic frame, as the line above shows.
            Assert.NotEqual(0u, ccs[0].GetParameter("pLatestTx").Value);
            Assert.True(m_Checker.CheckConfigurationConsistency(false));
        }

        [Fact]
        public void ABufferBeyondTheCCMemoryGoesToAFurtherCCAndOneBeyondAnyCCUndoesTheAssignment()
        {
            Configure(ESupportedCCType.ERay);
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);

            // E-Ray memory: 8192 bytes, 16 of overhead per buffer. 4080 words fit an empty CC but not beside the other two.
            m_Network.GetElement("LPDU_45_1_4").GetParameter("PayloadLength").Value = 8160u;
            m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode);
            IList<IElement> ccs = m_Node.GetElement(m_HILNode).GetChilds(EElementType.CommunicationController);
            // Further CCs are numbered on in creation order.
            Assert.Equal(new[] { "CTR0", "CTR1" }, ccs.Select(cc => cc.ShortName));
            Assert.Equal(2, ccs[0].GetChilds(EElementType.HILCCBuffer).Count);
            Assert.Equal("InBuffer_1_LPDU_45_1_4", Assert.Single(ccs[1].GetChilds(EElementType.HILCCBuffer)).Id);

            // 4100 words fit no CC: the whole assignment is taken back.
            m_Network.GetElement("LPDU_45_1_4").GetParameter("PayloadLength").Value = 8200u;
            Assert.Throws<ApplicationException>(() => m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode));
            Assert.Contains(m_Messages, m => m.StartsWith("MSG27505"));
            // The two CCs from the earlier successful run are gone too: the failure removes every
            // assignment, not only this run's.
            Assert.Empty(m_Node.GetElements(EElementType.CommunicationController));
            Assert.Empty(m_Node.GetElements(EElementType.HILCCBuffer));
        }

        [Fact]
        public void TheStaticTransmitBuffersTakeTheChosenTransmissionMode()
        {
            Configure(ESupportedCCType.ERay);
            m_Wizard.AutomaticallyCreateAndConfigureTasks(m_HILNode);
            m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode);
            Assert.Equal(EBufferTransmissionMode.NormalTransmission, m_Wizard.GetStaticTXBuffersTransmissionMode(m_HILNode));

            m_Wizard.SetStaticTXBuffersTransmissionMode(m_HILNode, EBufferTransmissionMode.SingleShotData);
            Assert.Equal(EBufferTransmissionMode.SingleShotData, m_Wizard.GetStaticTXBuffersTransmissionMode(m_HILNode));
            Assert.Equal(EBufferTransmissionMode.SingleShotData, Buffer("OutBuffer_1_LPDU_1_0_1", "BufferTransmissionMode"));
            // Only the static transmit buffer takes the mode; the receive buffer keeps
            // NormalTransmission.
            Assert.Equal(EBufferTransmissionMode.NormalTransmission, Buffer("InBuffer_1_LPDU_2_0_1", "BufferTransmissionMode"));

            // A new assignment keeps the mode.
            m_Wizard.AutomaticallyAssignFramesToCCsAndBuffers(m_HILNode);
            Assert.Equal(EBufferTransmissionMode.SingleShotData, Buffer("OutBuffer_1_LPDU_1_0_1", "BufferTransmissionMode"));
        }

        [Fact]
        public void TimingFiguresAreInMicrosecondsWhateverTheMacrotick()
        {
            // The same network with 2 us macroticks: the static part lasts 1920 us, a static slot 48 us, the cycle 10000 us.
            WizardTests slow = new WizardTests(File.ReadAllText(SampleNode.Sample())
                .Replace("<flexray:MACROTICK>1</flexray:MACROTICK>", "<flexray:MACROTICK>2</flexray:MACROTICK>")
                .Replace("<flexray:CYCLE>5000</flexray:CYCLE>", "<flexray:CYCLE>10000</flexray:CYCLE>"));
            // The outer instance's own fixture is left unused; everything below works on the slow
            // one.
            slow.Configure(ESupportedCCType.ERay);
            slow.m_Wizard.AutomaticallyCreateAndConfigureTasks(slow.m_HILNode);

            // Static part 1920 us plus one and a half 48 us slots (72 us) gives 1992 us.
            Assert.Equal(1920u + 72u, slow.Task(ECommunciationTaskType.StaticFetch).GetParameter("Offset").Value);
            // The synchronization task ends the DS1006's 32 us before the cycle end.
            IElement synchronization = Assert.Single(slow.m_Node.GetElements(EElementType.HILGroundStateTask));
            // Offset plus WCET is 9968 us, which is 32 us before the 10000 us cycle end.
            Assert.Equal(10000u - 32u, (uint)synchronization.GetParameter("Offset").Value + (uint)synchronization.GetParameter("WCET").Value);
            Assert.True(slow.m_Checker.CheckConfigurationConsistency(false));
        }
    }
}
