/*
 * Builds one lookup table per kind of FIBEX element (frame triggerings, signals, sub-frames,
 * codings, units, signal instances, signal groups, frames and function input ports), each mapping
 * the trimmed ID attribute to its XmlNode. FillDictionaries runs once over a loaded document.
 * After that, parsers resolve ID references through TryGetFIBEXNode or ContainsFIBEXNode, which
 * pick the table by EFIBEXNodeType. The tables are filled with Dictionary.Add, so a repeated ID
 * within one kind aborts filling with an ArgumentException. The importer turns that exception into
 * a file error.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    /// <summary>
    /// Shared by all parsers of one import through ParserInformation.dictionaryManager, so each
    /// table is filled once and only read afterwards.
    /// </summary>
    internal class DictionaryManager
    {
        /// <summary>
        /// Keyed by the trimmed value of the node's ID attribute. Two nodes of the same kind may
        /// not share an ID.
        /// </summary>
        IDictionary<string, XmlNode> frameTriggeringDictionary;
        IDictionary<string, XmlNode> signalDictionary;
        IDictionary<string, XmlNode> subFrameDictionary;
        IDictionary<string, XmlNode> codingDictionary;
        IDictionary<string, XmlNode> unitDictionary;
        IDictionary<string, XmlNode> signalInstanceDictionary;
        IDictionary<string, XmlNode> signalGroupDictionary;
        IDictionary<string, XmlNode> frameDictionary;
        IDictionary<string, XmlNode> functionInPortDictionary;

        /// <summary>
        /// Routes an EFIBEXNodeType to the matching table above. Only the nine types registered in
        /// the constructor can be looked up; any other value makes the lookup methods throw.
        /// </summary>
        IDictionary<EFIBEXNodeType, IDictionary<string, XmlNode>> dictionaries;

        /// <summary>
        /// Each typed field and its entry in the routing table refer to the same dictionary
        /// instance, so filling a field also fills the entry reached through the enum.
        /// </summary>
        public DictionaryManager()
        {
            frameTriggeringDictionary = new Dictionary<string, XmlNode>();
            signalDictionary = new Dictionary<string, XmlNode>();
            subFrameDictionary = new Dictionary<string, XmlNode>();
            codingDictionary = new Dictionary<string, XmlNode>();
            unitDictionary = new Dictionary<string, XmlNode>();
            signalInstanceDictionary = new Dictionary<string, XmlNode>();
            signalGroupDictionary = new Dictionary<string, XmlNode>();
            frameDictionary = new Dictionary<string, XmlNode>();
            functionInPortDictionary = new Dictionary<string, XmlNode>();

            dictionaries = new Dictionary<EFIBEXNodeType, IDictionary<string, XmlNode>>();
            dictionaries.Add(EFIBEXNodeType.FrameTriggering, frameTriggeringDictionary);
            dictionaries.Add(EFIBEXNodeType.Signal, signalDictionary);
            dictionaries.Add(EFIBEXNodeType.SubFrame, subFrameDictionary);
            dictionaries.Add(EFIBEXNodeType.Coding, codingDictionary);
            dictionaries.Add(EFIBEXNodeType.Unit, unitDictionary);
            dictionaries.Add(EFIBEXNodeType.SignalInstance, signalInstanceDictionary);
            dictionaries.Add(EFIBEXNodeType.SignalGroup, signalGroupDictionary);
            dictionaries.Add(EFIBEXNodeType.Frame, frameDictionary);
            dictionaries.Add(EFIBEXNodeType.FunctionInputPort, functionInPortDictionary);
        }

        /// <summary>
        /// Each kind is read by an XPath query with the "fx" and "ho" prefixes, so the namespace
        /// manager must already map both. An ID attribute such as " FT_1 " is stored under the key
        /// "FT_1".
        /// </summary>
        public void FillDictionaries(XmlNode xmlRoot, XmlNamespaceManager xmlNamespaceManager)
        {
            // Unlike the other queries, which are absolute paths under /fx:FIBEX, this one uses
            // "//" and collects FRAME-TRIGGERING elements at any depth.
            XmlNodeList tempCol = xmlRoot.SelectNodes("//fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                frameTriggeringDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:SIGNALS/fx:SIGNAL", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                signalDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                subFrameDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/fx:CODINGS/fx:CODING", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                codingDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/ho:UNIT-SPEC/ho:UNITS/ho:UNIT", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                unitDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                signalInstanceDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            // Frames are indexed here, after their own signal instances and sub-frames. Order does
            // not matter because each kind goes into a separate table.
            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                frameDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:REQUIREMENTS/fx:SIGNAL-GROUPS/fx:SIGNAL-GROUP", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                signalGroupDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }

            tempCol = xmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FUNCTIONS/fx:FUNCTION/fx:INPUT-PORTS/fx:INPUT-PORT", xmlNamespaceManager);
            foreach (XmlNode temp in tempCol)
            {
                functionInPortDictionary.Add(temp.Attributes["ID"].Value.Trim(), temp as XmlNode);
            }
        }


        /// <summary>
        /// Returns true and sets node when the ID is present, and returns false when it is absent.
        /// Keys were trimmed when stored, so "S1 " does not match a key stored as "S1".
        /// </summary>
        public bool TryGetFIBEXNode(EFIBEXNodeType fibexNodeType, string nodeId, out XmlNode node)
        {
            IDictionary<string, XmlNode> dictionary = null;
            if (dictionaries.TryGetValue(fibexNodeType, out dictionary))
            {
                node = null;
                if (dictionary.TryGetValue(nodeId, out node))
                {
                    return true;
                }
            }
            else
            {
                // An enum value with no registered table is treated as a programming error rather
                // than a missing element.
                throw new System.Exception("This should not have happened. No dictionary for: " + fibexNodeType.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same table selection as TryGetFIBEXNode, but it only reports presence. A null nodeId
        /// makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public bool ContainsFIBEXNode(EFIBEXNodeType fibexNodeType, string nodeId)
        {
            IDictionary<string, XmlNode> dictionary = null;
            if (dictionaries.TryGetValue(fibexNodeType, out dictionary))
            {
                return dictionary.ContainsKey(nodeId);
            }
            else
            {
                throw new System.Exception("This should not have happened. No dictionary for: " + fibexNodeType.ToString());
            }
        }
    }
}
