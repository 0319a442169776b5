using System;
using System.Collections.Generic;
using System.IO;
using torneTec.FlexRayMM.DataManager.ECUNetworkReader;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.torneTecNodeManager;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.Tests
{
    /// <summary>
    /// The node manager as DataManager creates it, on the FIBEX 1.2 sample network: after RefreshAfterECUNetworkRead,
    /// or over a node structure that is handed in (a loaded project).
    /// </summary>
    internal class SampleNode
    {
        internal readonly List<string> Messages = new List<string>();
        internal readonly DataStructure Network;
        internal readonly DataStructure Node;
        internal readonly torneTecNodeConfigurationManager Manager;

        /// <summary>
        /// A handed-in node is taken as loaded and is not refreshed, but the network is always read
        /// again from the FIBEX file, so both structures describe the same network.
        /// </summary>
        internal SampleNode(DataStructure node = null, string fibexFile = null)
        {
            Network = new DataStructure(EDataStructureType.ECUNetwork, Send);
            Node = node ?? new DataStructure(EDataStructureType.torneTecNode, Send);
            Manager = new torneTecNodeConfigurationManager(Send);
            Manager.SetDataStructuresReferences(Network, Node);
            ECUNetworkFileReader reader = new ECUNetworkFileReader(Send);
            reader.SetDataStructuresReferences(Network);
            reader.ImportECUNetwork(fibexFile ?? Sample(), "FIBEX");
            if (node == null)
            {
                Manager.RefreshAfterECUNetworkRead();
            }
            // Reading and refreshing raise messages of their own; clearing them leaves a test only
            // the messages from its own steps.
            Messages.Clear();
        }

        /// <summary>
        /// The HIL node of the germ: Root -> Cluster -> ECU.
        /// </summary>
        internal string HILNode
        {
            // Takes the first cluster and its first ECU, and throws if either list is empty.
            get { return Node.GetRootElement().GetChilds(EElementType.Cluster)[0].GetChilds(EElementType.ECU)[0].Id; }
        }

        internal void Send(MessageIDList id, MessagePriority priority, object sender, params object[] arguments)
        {
            // Null arguments give "id: ", so tests can still match a message by its ID prefix.
            Messages.Add(id + ": " + string.Join(", ", arguments ?? new object[0]));
        }

        /// <summary>
        /// Gets the path of a sample file in examples/.
        /// </summary>
        internal static string Sample(string name = "network_fibex12.xml")
        {
            // Walks up from the build output to the folder holding FlexRayMM.sln. If none is
            // found, GetDirectoryName returns null at the root and Path.Combine throws instead of
            // looping forever.
            string folder = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "FlexRayMM.sln")))
            {
                folder = Path.GetDirectoryName(folder);
            }
            return Path.Combine(folder, "examples", name);
        }
    }
}
