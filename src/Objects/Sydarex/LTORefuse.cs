/*
 * Stores a refuse charge setting as one integer type, converted to and from a data XML string with
 * a type element. ToString shows 0 as a fixed amount and any other value as pro-rata.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTORefuse
    {
        int rentType = 0;

        public LTORefuse()
        {
        }

        public LTORefuse(string info)
        {
            if (info == null || info.Equals(string.Empty))
            {
                // Null or empty input keeps type 0.
                return;
            }

            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            if (xmlDoc["data"]["type"] != null)
            {
                // A missing element keeps 0, and non-numeric text throws FormatException.
                rentType = Convert.ToInt32(xmlDoc["data"]["type"].InnerText);
            }
        }

        public string GetXML()
        {
            string ret = "<data>";
            ret += "\n<type>" + rentType.ToString() + "</type>";



            ret += "\n</data>";
            return ret;
        }

        public override string ToString()
        {
            string ret = string.Empty;
            if (rentType == 0)
            {
                ret += "Fixed Amount";
            }
            else
            {
                ret += "Pro-Rata";
            }

            return ret;
        }

        public int RentType
        {
            get { return rentType; }
            set { rentType = value; }
        }


    }
}
