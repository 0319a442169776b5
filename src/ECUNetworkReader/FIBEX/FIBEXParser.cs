/*
 * Base class for the FIBEX parsers. It holds the state of one import that all of them share: the
 * XML root and namespace manager, the lookup tables, the target data model and its root element,
 * the message sink, the format provider, the import filter and references to the three sibling
 * parsers. SetParserInformation copies that state from a ParserInformation and must run before a
 * derived parser does any work. ExploreXmlCommonElementDetails fills the name and description
 * parameters common to all elements from SHORT-NAME and the LONG-NAME and DESC siblings that
 * follow it.
 */
using System;
using System.Text;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using System.Xml;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System.Globalization;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    internal class FIBEXParser
    {
        protected System.Xml.XmlElement m_XmlRoot;
        protected System.Xml.XmlNamespaceManager m_XmlNamespaceManager;
        protected IDataStructureSuperUser m_ECUNetworkData;

        protected DictionaryManager m_DictionaryManager;

        protected FIBEXCommunicationParser m_FIBEXCommunicationParser;
        protected FIBEXTopologyParser m_FIBEXTopologyParser;
        protected FIBEXProcessingInfoParser m_FIBEXProcessingInfoParser;

        protected SendMessage m_SendMessage;
        protected IFormatProvider m_FormatProvider;
        /// <summary>
        /// Allocated once per parser for derived classes to reuse.
        /// </summary>
        protected System.Text.StringBuilder m_StringBld;
        protected IElementSuperUser m_Root;
        protected ImportFilter m_ImportFilter;


        public FIBEXParser()
        {
            m_StringBld = new StringBuilder();
        }

        /// <summary>
        /// m_Root is read from parserInfo.ecuNetworkData, so that field must be set in parserInfo
        /// before this call.
        /// </summary>
        public virtual void SetParserInformation(ParserInformation parserInfo)
        {
            m_ECUNetworkData = parserInfo.ecuNetworkData;
            m_FIBEXCommunicationParser = parserInfo.m_FIBEXCommunicationParser;
            m_FIBEXProcessingInfoParser = parserInfo.m_FIBEXProcessingInfoParser;
            m_FIBEXTopologyParser = parserInfo.m_FIBEXTopologyParser;
            m_SendMessage = parserInfo.sendMessage;
            m_XmlNamespaceManager = parserInfo.xmlNamespaceManager;
            m_XmlRoot = parserInfo.xmlRoot;
            m_ImportFilter = parserInfo.importFilter;
            m_DictionaryManager = parserInfo.dictionaryManager;
            m_FormatProvider = parserInfo.formatProvider;
            m_Root = m_ECUNetworkData.GetRootElement();
        }

        /// <summary>
        /// XmlNodeToExplore must be the SHORT-NAME node, whose text becomes ShortName. The loop
        /// then consumes directly following LONG-NAME and DESC siblings and stops at the first
        /// sibling with another name or at the end. Example: SHORT-NAME, then LONG-NAME with
        /// xml:lang="de", then DESC without lang, then another element. This sets LongNameDe and
        /// DescriptionEn, and the walk stops.
        /// </summary>
        protected void ExploreXmlCommonElementDetails(XmlNode XmlNodeToExplore,
                                             IElementSuperUser element)
        {
            //explore ShortName
            element.GetParameter("ShortName").Value = XmlNodeToExplore.InnerText.Trim();

            XmlNodeToExplore = XmlNodeToExplore.NextSibling;
            if (XmlNodeToExplore != null)
            {
                // Matches on LocalName, so the namespace prefix of LONG-NAME and DESC does not
                // matter.
                while (XmlNodeToExplore.LocalName == "LONG-NAME" || XmlNodeToExplore.LocalName == "DESC")
                {
                    switch (XmlNodeToExplore.LocalName)
                    {
                        // Explore LONG-NAME
                        case "LONG-NAME":
                            // The lang attribute is looked up in the XML namespace, i.e. xml:lang.
                            // Its value is trimmed and upper-cased under en-US, so "de" and " DE "
                            // both count as German. A value other than DE or EN sets nothing.
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                            {
                                if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                                {
                                    element.GetParameter("LongNameDe").Value = XmlNodeToExplore.InnerText.Trim();
                                }
                                if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                                {
                                    element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                                }
                            }

                            else
                            {
                                // An element with no language tag is stored as English. A later
                                // element of the same kind overwrites an earlier one.
                                element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                            break;

                        // Explore DESC
                        case "DESC":
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                            {
                                if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                                {
                                    element.GetParameter("DescriptionDe").Value = XmlNodeToExplore.InnerText.Trim();
                                }
                                if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                                {
                                    element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                                }
                            }

                            else
                            {
                                element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                            break;
                    }
                    XmlNodeToExplore = XmlNodeToExplore.NextSibling;
                    if (XmlNodeToExplore == null)
                        break;
                }
            }
        }

    }

}
