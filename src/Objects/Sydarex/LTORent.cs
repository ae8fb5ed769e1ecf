/*
 * Stores a rent setting as a type and an escalation percentage, and converts it to and from a data
 * XML string. The string constructor reads the type and escalation elements that GetXML writes.
 * ToString labels the type and adds the percentage when it is positive.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTORent
    {
        int rentType = 0;
        double esclation = 0;

        public LTORent()
        {
        }

        public LTORent(string info)
        {
            // Null or empty input keeps the defaults of type 0 and no escalation.
            if ((info == null) ||(info.Equals(string.Empty)))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            if (xmlDoc["data"]["type"] != null)
            {
                rentType = Convert.ToInt32(xmlDoc["data"]["type"].InnerText);
            }

            if (xmlDoc["data"]["escalation"] != null)
            {
                // A non-numeric value throws FormatException. The text is read with the current
                // culture.
                esclation = Convert.ToDouble(xmlDoc["data"]["escalation"].InnerText);
            }
        }

        public string GetXML()
        {
            string ret = "<data>";
            ret += "\n<type>" + rentType.ToString() + "</type>";
            ret += "\n<escalation>" + esclation.ToString() + "</escalation>";

            ret += "\n</data>";
            return ret;
        }

        public override string ToString()
        {
            string ret = string.Empty;
            // Only 0 means a fixed amount. Every other value, including negatives, is shown as a
            // rate per square metre.
            if (rentType == 0)
            {
                ret += "Fixed Amount";
            }
            else
            {
                ret += "Rate per M2";
            }

            // For example, type 0 with escalation 7.5 gives "Fixed Amount - Escalation (7.5 %)".
            // Zero or negative values add nothing.
            if (esclation > 0)
            {
                ret += " - Escalation (" + esclation.ToString() + " %)";
            }

            return ret;
        }


        public int RentType
        {
            get { return rentType; }
            set { rentType = value; }
        }

        public double Escalation
        {
            get { return esclation; }
            set { esclation = value; }
        }
    }
}
