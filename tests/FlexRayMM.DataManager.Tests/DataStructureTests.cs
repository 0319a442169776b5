/*
 * Builds element graphs of two structure types by hand and checks how they are linked, read back,
 * serialized and rejected. Each structure gets Ignore as its message sink, is filled with
 * CreateElement and wired with ConnectElements, whose first id is the parent and second the child;
 * GetChilds and GetParents read a link from either end. One test takes a node structure through
 * BinaryFormatter and rebuilds it before reading, and one checks the exceptions for duplicate,
 * missing, unconnected or wrongly typed ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    public class DataStructureTests
    {
        /// <summary>
        /// Message sink that drops every message, for tests that only look at the structure.
        /// </summary>
        private static void Ignore(MessageIDList id, MessagePriority priority, object sender, params object[] arguments)
        {
        }

        [Fact]
        public void EcuNetworkIsBuiltReadBackAndAnElementDeleted()
        {
            DataStructure network = new DataStructure(EDataStructureType.ECUNetwork, Ignore);
            // The constructor already creates the root element, so its id is read rather than
            // chosen.
            string root = network.GetRootElement().Id;
            network.CreateElement("cluster", EElementType.Cluster);
            network.CreateElement("channel", EElementType.Channel);
            network.CreateElement("ecu", EElementType.ECU);
            network.CreateElement("port", EElementType.OutPort);
            // CreateElement returns the new element, so its parameters can be set on the spot.
            network.CreateElement("frame", EElementType.ECUFrame).GetParameter("SlotId").Value = 3;
            network.CreateElement("instance", EElementType.ECUSignalInstance);
            network.CreateElement("timing", EElementType.ECUCyclicTiming);
            network.ConnectElements(root, "cluster");
            network.ConnectElements("cluster", "channel");
            network.ConnectElements("cluster", "ecu");
            network.ConnectElements("ecu", "port");
            network.ConnectElements("port", "frame");
            // The frame gets two parents, the port and the channel, and both are checked after the
            // delete.
            network.ConnectElements("channel", "frame");
            network.ConnectElements("frame", "instance");
            network.ConnectElements("frame", "timing");

            IElement frame = Assert.Single(network.GetElements(EElementType.ECUFrame));
            Assert.Equal(3, frame.GetParameter("SlotId").Value);
            Assert.Equal("instance", Assert.Single(frame.GetChilds(EElementType.ECUSignalInstance)).Id);
            Assert.Equal("timing", Assert.Single(frame.GetChilds(EElementType.ECUCyclicTiming)).Id);
            Assert.Equal("port", Assert.Single(frame.GetParents(EElementType.OutPort)).Id);
            Assert.Equal("cluster", Assert.Single(network.GetElement("ecu").GetParents(EElementType.Cluster)).Id);

            // Deleting the frame removes its links at both ends: port and channel lose it as a
            // child, the instance loses it as a parent.
            network.DeleteElement("frame");

            Assert.False(network.ContainsElement("frame"));
            Assert.Empty(network.GetElement("port").GetChilds(EElementType.ECUFrame));
            Assert.Empty(network.GetElement("channel").GetChilds(EElementType.ECUFrame));
            Assert.Empty(network.GetElement("instance").GetParents(EElementType.ECUFrame));
        }

        [Fact]
        public void NodeStructureKeepsIdsNamesParametersAndLinksThroughSerialization()
        {
            DataStructure node = new DataStructure(EDataStructureType.torneTecNode, Ignore);
            string root = node.GetRootElement().Id;
            node.CreateElement("cluster", EElementType.Cluster);
            // This ShortName parameter is what IElement.ShortName returns after loading.
            node.CreateElement("hil", EElementType.ECU).GetParameter("ShortName").Value = "HILNode";
            node.CreateElement("task", EElementType.HILApplicationTask).GetParameter("ShortName").Value = "Task1";
            node.CreateElement("out", EElementType.HILOutPort).GetParameter("ShortName").Value = "Out1";
            node.CreateElement("in", EElementType.HILInPort).GetParameter("ShortName").Value = "In1";
            node.CreateElement("frame", EElementType.HILFrame).GetParameter("KeySlotWasUsed").Value = true;
            node.ConnectElements(root, "cluster");
            node.ConnectElements("cluster", "hil");
            node.ConnectElements("hil", "task");
            node.ConnectElements("hil", "out");
            node.ConnectElements("hil", "in");
            node.ConnectElements("out", "frame");
            node.ConnectElements("in", "frame");

            MemoryStream stream = new MemoryStream();
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, node);
            stream.Position = 0;
            DataStructure loaded = (DataStructure)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
            // Links are read only after this call, which hands the loaded structure a new message
            // sink.
            loaded.RebuildStructureAndUpdate(Ignore);

            Assert.Equal(root, loaded.GetRootElement().Id);
            IElement hil = loaded.GetElement("hil");
            Assert.Equal("HILNode", hil.ShortName);
            Assert.Equal("Task1", Assert.Single(hil.GetChilds(EElementType.HILApplicationTask)).ShortName);
            Assert.Equal("Out1", Assert.Single(hil.GetChilds(EElementType.HILOutPort)).ShortName);
            Assert.Equal("In1", loaded.GetElement("in").ShortName);
            Assert.Equal("cluster", Assert.Single(hil.GetParents(EElementType.Cluster)).Id);
            IElement frame = loaded.GetElement("frame");
            Assert.Equal(true, frame.GetParameter("KeySlotWasUsed").Value);
            Assert.Equal("out", Assert.Single(frame.GetParents(EElementType.HILOutPort)).Id);
            Assert.Equal("in", Assert.Single(frame.GetParents(EElementType.HILInPort)).Id);

            // Only the in-port link is removed; the out-port link stays.
            loaded.DisconnectElements("in", "frame");
            Assert.Empty(loaded.GetElement("in").GetChilds(EElementType.HILFrame));
        }

        [Fact]
        public void WrongIdsAndTypesAreRejected()
        {
            DataStructure network = new DataStructure(EDataStructureType.ECUNetwork, Ignore);
            network.CreateElement("cluster", EElementType.Cluster);
            network.CreateElement("port", EElementType.OutPort);

            // A duplicate id is refused even with another element type.
            Assert.Throws<ElementAlreadyExistsException>(() => network.CreateElement("cluster", EElementType.ECU));
            // A HIL frame type is not accepted in an ECU network structure.
            Assert.Throws<IncorrectElementTypeException>(() => network.CreateElement("frame", EElementType.HILFrame));
            // A cluster may not take a port as child, and the cluster still has no ECU children
            // afterwards.
            Assert.Throws<IncorrectElementTypeException>(() => network.ConnectElements("cluster", "port"));
            Assert.Empty(network.GetElement("cluster").GetChilds(EElementType.ECU));
            Assert.Throws<ElementDoesNotExistException>(() => network.GetElement("missing"));
            Assert.Throws<ElementDoesNotExistException>(() => network.ConnectElements("cluster", "missing"));
            network.CreateElement("ecu", EElementType.ECU);
            // Disconnecting two unlinked elements throws, and the message names both ids in
            // quotes.
            Exception notConnected = Assert.Throws<ElementsNotConnectedException>(() => network.DisconnectElements("cluster", "ecu"));
            Assert.Contains("'cluster' and 'ecu'", notConnected.Message);
        }
    }
}
