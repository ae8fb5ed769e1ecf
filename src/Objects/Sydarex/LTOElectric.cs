/*
 * Stores an electricity charge setting as one integer type and converts it to and from a small XML
 * string with a data root and a type element. The string constructor reads what GetXML writes, and
 * ToString turns the type into a display label.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTOElectric
    {
        /// <summary>
        /// 0 is shown as separately metered, and any other value as pro-rata.
        /// </summary>
        int rentType = 0;

        public LTOElectric()
        {
        }

        public LTOElectric(string info)
        {
            // Null or empty input keeps the default type 0.
            if (info == null || info.Equals(string.Empty))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            if (xmlDoc["data"]["type"] != null)
            {
                // A missing type element keeps 0, and non-numeric text throws FormatException.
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
                ret += "Seperately Metered";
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
