/*
 * Merges the channel labels found in a measurement protocol XML into the config's
 * AvailableChannels string, where every entry is framed by "$" on both sides. Each ChannelInfo
 * element adds its unit, or "unit name" when it has a Name, unless that exact entry is already
 * present. ChangeBlanks turns a label into a form without spaces.
 */
using System;
using System.Xml;
using DalmeRex;

namespace ElnoRex
{
    public class AvailableChannels
    {
        public void Update(string strProtocol, Config c)
        {
            // A leading "$" makes the first entry framed like every other one, so the Contains
            // test below can match it. For example, an empty setting becomes "$", and adding "V
            // Voltage" gives "$V Voltage$".
            string strAvailableChannels = c.AvailableChannels;
            if (!strAvailableChannels.StartsWith("$"))
            {
                strAvailableChannels = "$" + strAvailableChannels;
            }

            XmlDocument xmldocProtocol = new XmlDocument();
            xmldocProtocol.Load(new System.IO.StringReader(strProtocol));
            XmlNode root = xmldocProtocol.DocumentElement;

            // Matches every direct child of the MeasProtocol root whose element name contains
            // "ChannelInfo", in document order.
            XmlNodeList channelInfoNodes = root.SelectNodes("/MeasProtocol/*[contains(local-name(),'ChannelInfo')]");
            foreach (XmlNode channelInfoNode in channelInfoNodes)
            {
                XmlNode nameNode = channelInfoNode.SelectSingleNode("Name");
                XmlNode unitNode = channelInfoNode.SelectSingleNode("Unit");
                // A ChannelInfo without a Unit child makes unitNode null, and this line then
                // throws.
                string strUnit = unitNode.InnerText;

                string strChannelInfoOrName = strUnit;
                if (nameNode != null)
                {
                    string strName = nameNode.InnerText;
                    strChannelInfoOrName = strUnit + " " + strName;
                }

                // Matching on "$label$" finds only whole entries, so "V" is not taken as present
                // just because "$V Voltage$" is.
                if (!strAvailableChannels.Contains("$" + strChannelInfoOrName + "$"))
                {
                    strAvailableChannels = strAvailableChannels + strChannelInfoOrName + "$";
                }
                System.Console.WriteLine(strChannelInfoOrName);
            }
            c.AvailableChannels = strAvailableChannels;
        }

        /// <summary>
        /// Trims the outer whitespace and replaces only space characters, so " V Voltage " becomes
        /// "V_Voltage".
        /// </summary>
        public static string ChangeBlanks(string strChannelName)
        {
            return strChannelName.Trim().Replace(' ', '_');
        }
    }
}
