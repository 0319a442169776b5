/*
 * Configures the HIL node by hand through the supporter and checks each step with the checker.
 * xUnit creates a new instance for every test, so each test starts from its own sample with the
 * hardware already chosen in the constructor. The tests cover assigning and removing signals and
 * raw frames, placing them in application and communication tasks with their WCETs, refused names
 * and timings, code-generation names and counters, deduced physical types, payload-length
 * manipulation, fixed XCP values, and a save and open round trip. Helpers find the single port or
 * task section and compare elements by reference. m_Sample.Messages collects every raised message
 * as "id: args".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.torneTecNodeManager;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    /// <summary>
    /// Manual configuration of the HIL node through the supporter and the checker, on the FIBEX 1.2 sample with the
    /// hardware chosen (DS1006, DS2210, 8 channels).
    /// </summary>
    public class ManualConfigurationTests
    {
        /// <summary>
        /// A new sample per test instance keeps the tests from sharing configuration.
        /// </summary>
        private readonly SampleNode m_Sample = new SampleNode();
        private readonly IdSPACENodeConfigurationSupporter m_Supporter;
        private readonly IdSPACENodeConsistencyChecker m_Checker;
        private readonly string m_HILNode;

        public ManualConfigurationTests()
        {
            m_Supporter = m_Sample.Manager.GetdSPACENodeConfigurationSupporter();
            m_Checker = m_Sample.Manager.GetdSPACENodeConsistencyChecker();
            m_HILNode = m_Sample.HILNode;
            // Every test starts from this hardware choice.
            m_Supporter.SetHardwareType(m_HILNode, ESupportedBoardType.DS1006, ESupportedIOBoardType.DS2210, ESupportedCCType.DS2210_FLEXRAY_8CHN, false);
        }

        private IElement Node(string id)
        {
            return m_Sample.Node.GetElement(id);
        }

        private IElement Port(EElementType type)
        {
            // One asserts that the HIL node has exactly one child of this type and returns it.
            return One(Node(m_HILNode).GetChilds(type));
        }

        /// <summary>
        /// Engine speed simulated (sent by the HIL node in place of the engine), brake torque monitored at the engine.
        /// </summary>
        private void SimulateEngineSpeedAndMonitorBrakeTorque()
        {
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");
            m_Supporter.AssignSignalToMonitoring(m_HILNode, "SI_BrakeTorque", "IN_Engine");
        }

        /// <summary>
        /// The brake diagnosis frame without its signal: a raw frame in the dynamic segment (slot 45, cycles 1 + 4n),
        /// simulated at the brake and monitored at the engine.
        /// </summary>
        private void SimulateAndMonitorTheRawDiagnosisFrame()
        {
            m_Sample.Network.DeleteElement("SI_BrakeFaultCode");
            m_Supporter.AssignFrameToSimulation(m_HILNode, "FR_BrakeDiagnosis", "OUT_Brake");
            m_Supporter.AssignFrameToMonitoring(m_HILNode, "FR_BrakeDiagnosis", "IN_Engine");
        }

        /// <summary>
        /// The application task moved after the static segment, sending the engine speed and reading the brake torque.
        /// </summary>
        private void AssignBothSignals(IElement task)
        {
            // The offset must be a uint. At the default offset the engine speed signal is refused,
            // as TasksAreRefusedWhereTheirTypeNameOrTimingDoesNotFit shows.
            task.GetParameter("Offset").Value = 1000u;
            m_Supporter.AssignSignalToTask(task.Id, "SI_EngineSpeed", HILPort("FR_EngineStatus", EElementType.HILOutPort).Id);
            m_Supporter.AssignSignalToTask(task.Id, "SI_BrakeTorque", HILPort("FR_BrakeStatus", EElementType.HILInPort).Id);
        }

        private IElement HILPort(string frameId, EElementType type)
        {
            // Finds the node port of the given type that is a parent of the frame's node element.
            return One(Node(frameId).GetParents(type));
        }

        /// <summary>
        /// Elements are compared by reference and named by their id (a failing Assert.Same would print the whole graph).
        /// </summary>
        private static void Same(IElement expected, object actual)
        {
            Assert.True(ReferenceEquals(expected, actual), expected.Id + " expected");
        }

        private static IElement One(IList<IElement> elements)
        {
            Assert.Equal(1, elements.Count);
            return elements[0];
        }

        private static void None(IList<IElement> elements)
        {
            Assert.Equal(0, elements.Count);
        }

        private static IElement CodeSection(IElement task, string name)
        {
            // Returns null when the task has no section with that name, as after its last signal
            // is removed; SingleOrDefault throws if there are two.
            return task.GetChilds(EElementType.HILCommunicationTask).SingleOrDefault(t => t.ShortName == name);
        }

        [Fact]
        public void SignalsAreSimulatedAndMonitoredLinkedToTheNetworkAndRemovedAgain()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();

            IElement outPort = Port(EElementType.HILOutPort);
            Same(m_Sample.Network.GetElement("OUT_Engine"), outPort.GetParameter("ECUPortRef").Value);
            Same(m_Sample.Network.GetElement("ECU_Engine"), outPort.GetParameter("ECURef").Value);
            // The output port is marked as simulated only; monitoring is not set by a simulation.
            Assert.Equal(new object[] { true, false }, new[] { outPort.GetParameter("IsSimulated").Value, outPort.GetParameter("IsMonitored").Value });
            IElement instance = One(outPort.GetChilds(EElementType.HILSignalInstance));
            Same(m_Sample.Network.GetElement("SI_EngineSpeed"), instance.GetParameter("ECUSignalInstanceRef").Value);
            Same(m_Sample.Network.GetElement("SIG_EngineSpeed"), One(instance.GetParents(EElementType.HILSignal)).GetParameter("ECUSignalRef").Value);
            IElement frame = One(instance.GetParents(EElementType.HILFrame));
            Same(m_Sample.Network.GetElement("FR_EngineStatus"), frame.GetParameter("ECUFrameRef").Value);
            Assert.Equal(EFlexRayKeySlotType.Startup, frame.GetParameter("FlexRayKeyFrameType").Value);
            Assert.Equal("LPDU_1_0_1", One(frame.GetParents(EElementType.HILLPDU)).Id);
            // The output port also lists the frame and its LPDU as its own children.
            Assert.Equal(new[] { "FR_EngineStatus", "LPDU_1_0_1" }, new[] { One(outPort.GetChilds(EElementType.HILFrame)).Id, One(outPort.GetChilds(EElementType.HILLPDU)).Id });

            IElement inPort = Port(EElementType.HILInPort);
            Same(m_Sample.Network.GetElement("IN_Engine"), inPort.GetParameter("ECUPortRef").Value);
            Assert.Equal(true, inPort.GetParameter("IsMonitored").Value);
            Assert.Equal("SI_BrakeTorque", One(inPort.GetChilds(EElementType.HILSignalInstance)).Id);

            // Once is enough: the same signal at the same port is refused.
            Assert.False(m_Checker.CanSignalBeSimulated(m_HILNode, "SI_EngineSpeed", "OUT_Engine"));
            // The checker's false and the supporter's exception reflect the same rule.
            Assert.Throws<ArgumentException>(() => m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine"));
            Assert.False(m_Checker.CanSignalBeMonitored(m_HILNode, "SI_BrakeTorque", "IN_Engine"));
            // The same signal can still be monitored at another input port, but not at the output
            // port where it is simulated.
            Assert.True(m_Checker.CanSignalBeMonitored(m_HILNode, "SI_EngineSpeed", "IN_Brake"));
            Assert.False(m_Checker.CanSignalBeMonitored(m_HILNode, "SI_EngineSpeed", "OUT_Engine"));

            m_Supporter.RemoveSignalFromSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");
            m_Supporter.RemoveSignalFromMonitoring(m_HILNode, "SI_BrakeTorque", "IN_Engine");
            // A second removal finds nothing to remove and throws.
            Assert.Throws<ElementDoesNotExistException>(() => m_Supporter.RemoveSignalFromMonitoring(m_HILNode, "SI_BrakeTorque", "IN_Engine"));
            // Removing the last assignments also removes every port, frame, LPDU, signal and
            // instance created for them.
            foreach (EElementType type in new[] { EElementType.HILInPort, EElementType.HILOutPort, EElementType.HILFrame, EElementType.HILLPDU, EElementType.HILSignal, EElementType.HILSignalInstance })
            {
                None(m_Sample.Node.GetElements(type));
            }
        }

        [Fact]
        public void OnlyARawFrameIsSimulatedOrMonitoredAsAWholeAndRemovedAtItsPortsOnly()
        {
            // A frame with signal instances is configured through its signals.
            Assert.False(m_Checker.CanFrameBeSimulated(m_HILNode, "FR_EngineStatus", "OUT_Engine"));
            // The checker's refusal matches the supporter's ArgumentException.
            Assert.Throws<ArgumentException>(() => m_Supporter.AssignFrameToSimulation(m_HILNode, "FR_EngineStatus", "OUT_Engine"));

            SimulateAndMonitorTheRawDiagnosisFrame();
            IElement frame = Node("FR_BrakeDiagnosis");
            // A raw frame is both sent and read as raw data, so both generation flags are set.
            Assert.Equal(new object[] { true, true }, new[] { frame.GetParameter("TXRawDataSLGeneration").Value, frame.GetParameter("RXRawDataSLGeneration").Value });
            Assert.Equal(Port(EElementType.HILOutPort).Id, One(frame.GetParents(EElementType.HILOutPort)).Id);
            Assert.Equal(Port(EElementType.HILInPort).Id, One(frame.GetParents(EElementType.HILInPort)).Id);
            Assert.Equal("LPDU_45_1_4", One(frame.GetParents(EElementType.HILLPDU)).Id);
            // Once assigned, the frame is refused at the same ports again, and also at OUT_Brake
            // for monitoring.
            Assert.False(m_Checker.CanFrameBeSimulated(m_HILNode, "FR_BrakeDiagnosis", "OUT_Brake"));
            Assert.False(m_Checker.CanFrameBeMonitored(m_HILNode, "FR_BrakeDiagnosis", "IN_Engine"));
            Assert.False(m_Checker.CanFrameBeMonitored(m_HILNode, "FR_BrakeDiagnosis", "OUT_Brake"));

            // Removing monitoring names an ECU port, and one the frame is monitored at.
            Assert.Throws<IncorrectElementTypeException>(() => m_Supporter.RemoveFrameFromMonitoring(m_HILNode, "FR_BrakeDiagnosis", "ECU_Engine"));
            // ECU_Engine is an ECU, not a port, which gives IncorrectElementTypeException.
            // OUT_Brake is a port the frame is not monitored at, which gives ArgumentException.
            Assert.Throws<ArgumentException>(() => m_Supporter.RemoveFrameFromMonitoring(m_HILNode, "FR_BrakeDiagnosis", "OUT_Brake"));
            m_Supporter.RemoveFrameFromMonitoring(m_HILNode, "FR_BrakeDiagnosis", "IN_Engine");
            // The input port goes, but the frame is still the same object because its simulation
            // still holds it.
            None(m_Sample.Node.GetElements(EElementType.HILInPort));
            Same(frame, Node("FR_BrakeDiagnosis"));
            m_Supporter.RemoveFrameFromSimulation(m_HILNode, "FR_BrakeDiagnosis", "OUT_Brake");
            // With the simulation gone too, the frame and its LPDU are removed.
            None(m_Sample.Node.GetElements(EElementType.HILFrame));
            None(m_Sample.Node.GetElements(EElementType.HILLPDU));
        }

        [Fact]
        public void AnApplicationTaskTakesSignalsInItsCodeSectionsWithTheWCETEstimatedAndIsRemovedWithThem()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();
            IElement task = m_Supporter.CreateTask(m_HILNode, ETaskType.CODE, "Task1");
            Same(task, One(Node(m_HILNode).GetChilds(EElementType.HILApplicationTask)));
            // A new code task without signals is expected to have a WCET of 6.
            Assert.Equal(6u, task.GetParameter("WCET").Value);

            AssignBothSignals(task);
            IElement exit = CodeSection(task, "ExitCode");
            IElement entry = CodeSection(task, "EntryCode");
            Assert.Equal(new object[] { ECommunciationTaskType.Time, ECommunciationTaskType.Time }, new[] { exit.GetParameter("TaskType").Value, entry.GetParameter("TaskType").Value });
            Assert.Equal(Port(EElementType.HILOutPort).Id, One(exit.GetChilds(EElementType.HILOutPort)).Id);
            Assert.Equal(EFrameDirection.TX, ((IDictionary<IElement, EFrameDirection>)exit.GetParameter("HILFrameDirection").Value)[Node("FR_EngineStatus")]);
            Assert.Equal(Port(EElementType.HILInPort).Id, One(entry.GetChilds(EElementType.HILInPort)).Id);
            // The expected total fits the parts: 22 for the exit section plus 19 for the entry
            // section plus 6 gives 47.
            Assert.Equal(new object[] { 22u, 19u, 47u }, new[] { exit.GetParameter("WCET").Value, entry.GetParameter("WCET").Value, task.GetParameter("WCET").Value });
            Assert.True(m_Checker.IsTaskTimingValid(task.Id));

            task.GetParameter("WCETAdjustmentFactor").Value = 2.0;
            m_Supporter.RecalculateWCET(task.Id);
            // The factor 2.0 doubles the total: 47 × 2 = 94.
            Assert.Equal(94u, task.GetParameter("WCET").Value);

            m_Supporter.RemoveSignalFromTask(task.Id, "SI_EngineSpeed", Port(EElementType.HILOutPort).Id);
            Assert.Null(CodeSection(task, "ExitCode"));
            // The factor stays at 2.0 after the exit section is removed: (19 + 6) × 2 = 50.
            Assert.Equal(50u, task.GetParameter("WCET").Value);
            Assert.True(m_Checker.CanTaskBeRemoved(task.Id));
            m_Supporter.RemoveTask(task.Id);
            None(Node(m_HILNode).GetChilds(EElementType.HILApplicationTask));
            None(m_Sample.Node.GetElements(EElementType.HILCommunicationTask));
            // Removing the task also removes its communication sections and their links to the
            // input port.
            None(Port(EElementType.HILInPort).GetParents(EElementType.HILCommunicationTask));
        }

        [Fact]
        public void TasksAreRefusedWhereTheirTypeNameOrTimingDoesNotFit()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();
            IElement task = m_Supporter.CreateTask(m_HILNode, ETaskType.CODE, "Task1");
            // A duplicate name is refused even for another task type.
            Assert.Throws<ElementAlreadyExistsException>(() => m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task1"));
            Assert.Throws<ArgumentException>(() => m_Supporter.CreateTask(m_HILNode, ETaskType.SIMULATION, "Task3"));

            // A task at the cycle start runs while slot 1 is sent; a communication task of the static segment takes dynamic frames only.
            Assert.False(m_Checker.IsSignalWithTaskCompatible("SI_EngineSpeed", task.Id, Port(EElementType.HILOutPort).Id));
            Assert.Throws<ArgumentException>(() => m_Supporter.AssignSignalToTask(task.Id, "SI_EngineSpeed", Port(EElementType.HILOutPort).Id));
            IElement comTask = m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task2");
            // A new communication task is expected to have the STANDARD type.
            Assert.Equal(ECommunciationTaskType.STANDARD, comTask.GetParameter("TaskType").Value);
            Assert.False(m_Checker.IsSignalWithTaskCompatible("SI_BrakeTorque", comTask.Id, Port(EElementType.HILInPort).Id));

            // The synchronization task stays.
            IElement synchronization = One(Node(m_HILNode).GetChilds(EElementType.HILGroundStateTask));
            Assert.False(m_Checker.CanTaskBeRemoved(synchronization.Id));
            Assert.Throws<IncorrectElementTypeException>(() => m_Supporter.RemoveTask(synchronization.Id));

            // A name is an identifier, unique on the node; the checks report the task.
            Assert.True(m_Checker.IsTaskNameValid(task.Id));
            // The messages from these first, passing checks are cleared so the list below holds
            // only the later reports.
            Assert.True(m_Checker.CheckConfigurationConsistency(false));
            m_Sample.Messages.Clear();
            task.GetParameter("ShortName").Value = "Task2";
            Assert.False(m_Checker.IsTaskNameValid(task.Id));
            Assert.False(m_Checker.CheckConfigurationConsistency(false));
            task.GetParameter("ShortName").Value = "1st";
            Assert.False(m_Checker.IsTaskNameValid(task.Id));
            // Between them, the name check and the full check report the duplicate name three
            // times, and the invalid identifier "1st" is reported once.
            Assert.Equal(new[] { "W179_TaskNameNotUnique: Task2", "W179_TaskNameNotUnique: Task2", "W179_TaskNameNotUnique: Task2", "W177_TaskNameIncorrect: 1st" }, m_Sample.Messages);
            task.GetParameter("ShortName").Value = "Task1";
            // A placement failure returns null and raises a message instead of throwing. Nothing
            // is created, so only Task2 remains as a communication task.
            Assert.Null(m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task 4"));
            Assert.Contains("TC_OPERATION_FAILED_SQ_TASK_PLACEMENT: Task 4", m_Sample.Messages);
            Assert.Equal(1, m_Sample.Node.GetElements(EElementType.HILCommunicationTask).Count);

            // The cycle repetition is at least 1 and a power of two.
            Assert.True(m_Checker.IsTaskTimingValid(task.Id));
            m_Sample.Messages.Clear();
            task.GetParameter("CycleRepetition").Value = 3;
            Assert.False(m_Checker.IsTaskTimingValid(task.Id));
            task.GetParameter("CycleRepetition").Value = 0;
            Assert.False(m_Checker.IsTaskTimingValid(task.Id));
            // 3 is not a power of two and 0 is below 1, and each gives its own message.
            Assert.Equal(new[] { "W184_CycleRepetitionIncorrect: Task1", "W181_CycleRepetitionTooSmall: Task1" }, m_Sample.Messages);
        }

        [Fact]
        public void ARawFrameGoesToACommunicationTaskThatSendsItBeforeAndReadsItAfterItsSlot()
        {
            SimulateAndMonitorTheRawDiagnosisFrame();
            IElement task = m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task2");
            string outPort = Port(EElementType.HILOutPort).Id;
            string inPort = Port(EElementType.HILInPort).Id;

            // The task runs in cycles 0, 2, 4, ...: it can fill the frame sent in cycle 1, but not read it there.
            task.GetParameter("CycleRepetition").Value = 2;
            Assert.True(m_Checker.IsFrameWithTaskCompatible("FR_BrakeDiagnosis", task.Id, outPort));
            Assert.False(m_Checker.IsFrameWithTaskCompatible("FR_BrakeDiagnosis", task.Id, inPort));
            // Set back to 1 so the task can take the frame in both directions.
            task.GetParameter("CycleRepetition").Value = 1;

            m_Supporter.AssignFrameToTask(task.Id, "FR_BrakeDiagnosis", outPort);
            Assert.Equal(new[] { "FR_BrakeDiagnosis", "LPDU_45_1_4", outPort },
                new[] { One(task.GetChilds(EElementType.HILFrame)).Id, One(task.GetChilds(EElementType.HILLPDU)).Id, One(task.GetChilds(EElementType.HILOutPort)).Id });
            Assert.Equal(EFrameDirection.TX, ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value)[Node("FR_BrakeDiagnosis")]);
            // Taking the raw frame raises the WCET from 6 to 34.
            Assert.Equal(34u, task.GetParameter("WCET").Value);
            // The frame is already in the task, so a second assignment is refused.
            Assert.False(m_Checker.IsFrameWithTaskCompatible("FR_BrakeDiagnosis", task.Id, outPort));

            m_Supporter.RemoveFrameFromTask(task.Id, "FR_BrakeDiagnosis", outPort);
            None(task.GetChilds(EElementType.HILFrame));
            None(task.GetChilds(EElementType.HILOutPort));
            // Removing the frame brings the WCET back to 6.
            Assert.Equal(6u, task.GetParameter("WCET").Value);
        }

        [Fact]
        public void CodeGenerationGetsTheTaskCCodesAndTheTaskChainCounters()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();
            IElement task = m_Supporter.CreateTask(m_HILNode, ETaskType.CODE, "Task1");
            ((IList<uint>)task.GetParameter("OffsetsVector").Value).Add(3000u);
            AssignBothSignals(task);
            IElement comTask = m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task2");

            m_Supporter.PrepareForCodeGeneration(m_HILNode);
            Assert.Equal("Task1", task.GetParameter("CCode").Value);
            Assert.Equal("dsftcom_exit_Task1", CodeSection(task, "ExitCode").GetParameter("CCode").Value);
            Assert.Equal("dsftcom_entry_Task1", CodeSection(task, "EntryCode").GetParameter("CCode").Value);
            // The communication task's code name is built from its own offset followed by "_0_1".
            Assert.Equal("dsftcom_task_at_" + comTask.GetParameter("Offset").Value + "_0_1", comTask.GetParameter("CCode").Value);
            IElement synchronization = One(Node(m_HILNode).GetChilds(EElementType.HILGroundStateTask));
            // The synchronization task's entry code resets Task1's chain counter.
            Assert.Equal(new[] { "DSFTCOM_TASKCHAIN_CNT_RESET_Task1" }, (IList<string>)synchronization.GetParameter("EntryCCode").Value);
            // Slot 1 goes out after the second run (at 3000), slot 2 comes in before the first (at 1000).
            Assert.Equal(1, Port(EElementType.HILOutPort).GetParameter("TaskChainCounterValue").Value);
            Assert.Equal(0, Port(EElementType.HILInPort).GetParameter("TaskChainCounterValue").Value);
        }

        [Fact]
        public void PhysicalDataTypesAndLimitsAreDeducedFromTheCodingAndCleared()
        {
            IElement faultCode = m_Sample.Network.GetElement("COD_FaultCode");
            IElement engineSpeed = m_Sample.Network.GetElement("COD_EngineSpeed");
            engineSpeed.GetParameter("CodedMinValue").Value = 0;
            // A coded range of 0 to 4000 gives the deduction limits to work from.
            engineSpeed.GetParameter("CodedMaxValue").Value = 4000;
            // Usable without a conversion: left as it is.
            m_Sample.Network.GetElement("COD_Temperature").GetParameter("IsPhysicalDataTypeUsable").Value = true;
            m_Sample.Network.GetElement("COD_Temperature").GetParameter("CodedToPhysConversionType").Value = null;

            m_Supporter.DeducePhysicalDataTypes();
            // The fault code is expected to get UInt8, marked as usable and as deduced.
            Assert.Equal(new object[] { EDataTypes.UInt8, true, true }, new[] { "PhysicalDataType", "IsPhysicalDataTypeUsable", "IsPhysicalDataTypeDeduced" }.Select(p => faultCode.GetParameter(p).Value));
            // The engine speed's Double type is not marked as deduced, but its physical limits of
            // 0.0 and 1000.0 are.
            Assert.Equal(new object[] { EDataTypes.Double, false, 0.0, 1000.0, true },
                new[] { "PhysicalDataType", "IsPhysicalDataTypeDeduced", "PhysicalMinValue", "PhysicalMaxValue", "ArePhysicalMinMaxValuesDeduced" }.Select(p => engineSpeed.GetParameter(p).Value));

            m_Supporter.ClearDeducedPhysicalDataTypes();
            // Clearing undoes only what was deduced: the fault code loses its type and both of its
            // flags.
            Assert.Equal(new object[] { null, false, false }, new[] { "PhysicalDataType", "IsPhysicalDataTypeUsable", "IsPhysicalDataTypeDeduced" }.Select(p => faultCode.GetParameter(p).Value));
            // The engine speed keeps Double because that type was not deduced; only its limits are
            // cleared.
            Assert.Equal(new object[] { EDataTypes.Double, null, null, false },
                new[] { "PhysicalDataType", "PhysicalMinValue", "PhysicalMaxValue", "ArePhysicalMinMaxValuesDeduced" }.Select(p => engineSpeed.GetParameter(p).Value));
        }

        [Fact]
        public void PayloadLengthIsManipulableForDynamicRawFramesOnly()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();
            SimulateAndMonitorTheRawDiagnosisFrame();
            IElement diagnosis = Node("FR_BrakeDiagnosis");
            IElement diagnosisIn = HILPort("FR_BrakeDiagnosis", EElementType.HILInPort);
            // Configurable exists only on the concrete Parameter class, hence the cast.
            Parameter rxManipulable = (Parameter)diagnosis.GetParameter("IsRXPayloadLengthManipulable");
            // For this dynamic raw frame, RX manipulation starts off but can be configured, while
            // TX manipulation is on and fixed.
            Assert.Equal(new object[] { false, true }, new object[] { rxManipulable.Value, rxManipulable.Configurable });
            Assert.Equal(new object[] { true, false }, new object[] { diagnosis.GetParameter("IsTXPayloadLengthManipulable").Value, ((Parameter)diagnosis.GetParameter("IsTXPayloadLengthManipulable")).Configurable });

            rxManipulable.Value = true;
            m_Supporter.SetPayloadLengthManipulationProperty("FR_BrakeDiagnosis", diagnosisIn.Id);
            // With RX manipulation set on the frame, its input port gets a configurable RX
            // payload-length port.
            Assert.Equal(new object[] { true, true }, new object[] { diagnosisIn.GetParameter("RXPayloadLengthPort").Value, ((Parameter)diagnosisIn.GetParameter("RXPayloadLengthPort")).Configurable });

            // A static frame keeps its length.
            IElement brakeIn = HILPort("FR_BrakeStatus", EElementType.HILInPort);
            m_Supporter.SetPayloadLengthManipulationProperty("FR_BrakeStatus", brakeIn.Id);
            // For the static frame the call leaves the flag false and fixed.
            Assert.Equal(new object[] { false, false }, new object[] { Node("FR_BrakeStatus").GetParameter("IsRXPayloadLengthManipulable").Value, ((Parameter)Node("FR_BrakeStatus").GetParameter("IsRXPayloadLengthManipulable")).Configurable });
            // An LPDU id in place of a port id gives IncorrectElementTypeException.
            Assert.Throws<IncorrectElementTypeException>(() => m_Supporter.SetPayloadLengthManipulationProperty("FR_BrakeStatus", "LPDU_2_0_1"));
        }

        [Fact]
        public void AnXCPSignalIsSimulatedWithFixedValues()
        {
            m_Sample.Node.GetElements(EElementType.Cluster)[0].GetParameter("XCPMasterNodeId").Value = "ECU_Engine";
            // Setting an XCP master node and a preconfigured CCP content type on the frame makes
            // the simulated signal use fixed values.
            m_Sample.Network.GetElement("FR_EngineStatus").GetParameter("FrameContentType").Value = EFrameContentType.CCP_PRE_CONFIGURED;
            m_Supporter.AssignSignalToSimulation(m_HILNode, "SI_EngineSpeed", "OUT_Engine");

            IElement signal = Node("SIG_EngineSpeed");
            foreach (string value in new[] { "CodedInitialValue", "CodedDefaultValue" })
            {
                // The initial and default coded values are expected as 0 of type ulong, and
                // neither can be configured.
                Assert.Equal(0UL, signal.GetParameter(value).Value);
                Assert.False(((Parameter)signal.GetParameter(value)).Configurable);
            }
        }

        [Fact]
        public void AConfiguredNodeIsSavedAndOpenedAgainOnAFreshImport()
        {
            SimulateEngineSpeedAndMonitorBrakeTorque();
            SimulateAndMonitorTheRawDiagnosisFrame();
            AssignBothSignals(m_Supporter.CreateTask(m_HILNode, ETaskType.CODE, "Task1"));
            IElement comTask = m_Supporter.CreateTask(m_HILNode, ETaskType.COMMUNICATION, "Task2");
            m_Supporter.AssignFrameToTask(comTask.Id, "FR_BrakeDiagnosis", HILPort("FR_BrakeDiagnosis", EElementType.HILOutPort).Id);
            // The description taken before saving is compared with the one taken after the reload.
            IList<string> saved = Describe(m_Sample.Node);

            MemoryStream stream = new MemoryStream();
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, m_Sample.Node);
            stream.Position = 0;
            DataStructure loaded = (DataStructure)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
            // The loaded structure is rebuilt and sends its messages through the sample's
            // callback.
            loaded.RebuildStructureAndUpdate(m_Sample.Send);
            // The reloaded structure is paired with a freshly imported network.
            SampleNode opened = new SampleNode(loaded);
            // The same deletion as before saving, so the new network matches the one the node was
            // configured against.
            opened.Network.DeleteElement("SI_BrakeFaultCode");
            torneTecNodeConfigurationSupporter supporter = (torneTecNodeConfigurationSupporter)opened.Manager.GetdSPACENodeConfigurationSupporter();
            // This call makes the node's references point at the new network's elements, which the
            // two Same checks below confirm.
            supporter.RestoreReferencesBetweenDataStructures(false);

            Same(opened.Network.GetElement("FR_EngineStatus"), loaded.GetElement("FR_EngineStatus").GetParameter("ECUFrameRef").Value);
            Same(opened.Network.GetElement("SI_BrakeTorque"), loaded.GetElement("SI_BrakeTorque").GetParameter("ECUSignalInstanceRef").Value);
            Assert.Equal(saved, Describe(loaded));
            Assert.True(opened.Manager.GetdSPACENodeConsistencyChecker().CheckProjectDataConsistency());
            Assert.True(opened.Manager.GetdSPACENodeConsistencyChecker().CheckConfigurationConsistency(false));
            // What a load of an older project does on top changes nothing here.
            supporter.UpdateFramePayloadLengthManipulationProperty(false);
            supporter.RefreshAllTasksWCETs(loaded.GetElement(opened.HILNode));
            Assert.Equal(saved, Describe(loaded));
            // Neither the reload nor the refresh steps raised a message.
            Assert.Empty(opened.Messages);

            // A signed Motorola coding keeps a negative default value.
            opened.Network.GetElement("COD_EngineSpeed").GetParameter("CodedDataType").Value = EDataTypes.MotorolaSigned64;
            // A ulong could not hold this value, so a long is set and is expected back unchanged.
            loaded.GetElement("SIG_EngineSpeed").GetParameter("CodedDefaultValue").Value = -5L;
            Assert.True(opened.Manager.GetdSPACENodeConsistencyChecker().CheckProjectDataConsistency());
            Assert.Equal(-5L, loaded.GetElement("SIG_EngineSpeed").GetParameter("CodedDefaultValue").Value);
            Assert.Empty(opened.Messages);

            // A network without a configured frame cannot take the project.
            SampleNode other = new SampleNode(loaded);
            other.Network.DeleteElement("FR_EngineStatus");
            Assert.Throws<ElementDoesNotExistException>(() => ((torneTecNodeConfigurationSupporter)other.Manager.GetdSPACENodeConfigurationSupporter()).RestoreReferencesBetweenDataStructures(false));
            // Besides throwing, the restore reports the message as it stands.
            Assert.Equal(new[] { "MessageType_26: EngineStatus" }, other.Messages);
        }

        /// <summary>
        /// Every element of a node structure: id, type, parameters (elements by their id) and children.
        /// </summary>
        private static IList<string> Describe(DataStructure structure)
        {
            List<string> lines = new List<string>();
            foreach (IElement element in structure.Elements.Values)
            {
                foreach (IParameter parameter in element.GetParameters().Values)
                {
                    // Non-configurable parameters are marked "(fixed)", so a change in
                    // configurability shows up as a difference.
                    lines.Add(element.Id + " " + parameter.Id + "=" + Text(parameter.Value) + (((Parameter)parameter).Configurable ? "" : " (fixed)"));
                }
                foreach (EElementType type in Enum.GetValues(typeof(EElementType)))
                {
                    IList<IElement> children;
                    // Types an element cannot hold throw IncorrectElementTypeException and are
                    // skipped.
                    try { children = element.GetChilds(type); }
                    catch (IncorrectElementTypeException) { continue; }
                    // Child ids are sorted so their order inside a list makes no difference.
                    lines.Add(element.Id + " " + type + ": " + string.Join(",", children.Select(child => child.Id).OrderBy(id => id)));
                }
            }
            // An ordinal sort makes the whole description independent of dictionary order, so two
            // descriptions can be compared with Assert.Equal.
            lines.Sort(StringComparer.Ordinal);
            return lines;
        }

        private static string Text(object value)
        {
            if (value is IElement)
            {
                return ((IElement)value).Id;
            }
            if (value is IDictionary)
            {
                // Each entry prints as "id:value", sorted. The Cast assumes every key is an
                // element.
                return string.Join(",", ((IDictionary)value).Keys.Cast<IElement>().Select(key => key.Id + ":" + ((IDictionary)value)[key]).OrderBy(entry => entry));
            }
            if (value is IEnumerable && !(value is string))
            {
                // Other sequences are joined without brackets, each item by its ToString.
                return string.Join(",", ((IEnumerable)value).Cast<object>());
            }
            return value == null ? "null" : value.ToString();
        }
    }
}
