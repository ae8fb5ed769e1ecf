/*
 * Stores a merchant rent setting made of a type, an escalation percentage and an escalation month,
 * and converts it to and from a data XML string. The string constructor reads the three elements
 * that GetXML writes. ToString builds a label from the type and adds an escalation suffix, naming
 * the month, when the percentage is positive.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTOMerchant
    {
        int rentType = 0;
        double esclation = 0;
        /// <summary>
        /// A month number from 1 to 12. It is used only to get the month's name in ToString.
        /// </summary>
        int escalationMonth = 1;

        public LTOMerchant()
        {
        }

        public LTOMerchant(string info)
        {
            if (info == null || info.Equals(string.Empty))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            // If the root element is not data, xmlDoc["data"] is null and this check throws
            // NullReferenceException.
            if (xmlDoc["data"]["type"] != null)
            {
                rentType = Convert.ToInt32(xmlDoc["data"]["type"].InnerText);
            }

            if (xmlDoc["data"]["escalation"] != null)
            {
                // Both this read and the ToString in GetXML use the current culture's number
                // format, so the saved text reads back under the same culture.
                esclation = Convert.ToDouble(xmlDoc["data"]["escalation"].InnerText);
            }

            if (xmlDoc["data"]["escalatemonth"] != null)
            {
                escalationMonth = Convert.ToInt32(xmlDoc["data"]["escalatemonth"].InnerText);
            }
        }

        public string GetXML()
        {
            string ret = "<data>";
            ret += "\n<type>" + rentType.ToString() + "</type>";
            ret += "\n<escalation>" + esclation.ToString() + "</escalation>";
            ret += "\n<escalatemonth>" + escalationMonth.ToString() + "</escalatemonth>";

            ret += "\n</data>";
            return ret;
        }

        public override string ToString()
        {
            string ret = string.Empty;
            // Type 0 is standard, 1 is non-standard and 2 is pro-rata. Any other value adds no
            // label, so the result can be only the suffix, or empty.
            switch (rentType)
            {
                case 0:
                    {
                        ret += "Standard Rate";
                        break;
                    }
                case 1:
                    {
                        ret += "Non-Standard Rate";
                        break;
                    }
                case 2:
                    {
                        ret += "Pro-Rata";
                        break;
                    }
            }

            // For example, type 0 with escalation 8 and month 3 gives "Standard Rate - Escalation
            // (8 % Every March)" under an English culture.
            if (esclation > 0)
            {
                String monthName;
                // Only the month of this date is used, for its name. A month outside 1 to 12 makes
                // this constructor throw ArgumentOutOfRangeException.
                DateTime dt = new DateTime(2007, escalationMonth, 1);
                monthName = dt.ToString("MMMM");
                ret += " - Escalation (" + esclation.ToString() + " % Every " + monthName + ")";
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

        public int EscalationMonth
        {
            get { return escalationMonth; }
            set { escalationMonth = value; }
        }
    }
}
