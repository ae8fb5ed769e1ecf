/*
 * Stores an operating-cost setting as a type and an escalation percentage, and converts it to and
 * from a data XML string with type and escalation elements. The string constructor reads what
 * GetXML writes. ToString gives a type label plus a percentage suffix, with no month.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTOOPS
    {
        int rentType = 0;
        double esclation = 0;

        public LTOOPS()
        {
        }

        public LTOOPS(string info)
        {
            if (info == null || info.Equals(string.Empty))
            {
                return;
            }

            // XmlResolver is null, so the parser does not fetch external resources. A root other
            // than data makes the next check throw.
            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            if (xmlDoc["data"]["type"] != null)
            {
                rentType = Convert.ToInt32(xmlDoc["data"]["type"].InnerText);
            }

            if (xmlDoc["data"]["escalation"] != null)
            {
                // A missing escalation keeps 0, which means ToString adds no suffix.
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
            // 0 is a fixed amount, 1 is a rate per square metre and 2 is pro-rata. Other values
            // add no label.
            switch(rentType)
            {
                case 0:
                {
                    ret += "Fixed Amount";
                    break;
                }
                case 1:
                {
                    ret += "Rate per M2";
                    break;
                }
                case 2:
                {
                    ret += "Pro-Rata";
                    break;
                }
            }

            // For example, type 1 with escalation 5 gives "Rate per M2 - Escalation (5 %)".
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
