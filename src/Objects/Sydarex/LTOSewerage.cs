/*
 * Stores a sewerage charge setting as one integer type, converted to and from a data XML string
 * with a type element. ToString maps the three known types to labels.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTOSewerage
    {
        int rentType = 0;

        public LTOSewerage()
        {
        }

        public LTOSewerage(string info)
        {
            // Null or empty input keeps type 0.
            if (info == null || info.Equals(string.Empty))
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument() { XmlResolver = null };
            xmlDoc.LoadXml(info);

            // A root other than data makes this check throw NullReferenceException.
            if (xmlDoc["data"]["type"] != null)
            {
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
            // 0 is a fixed amount, 1 is pro-rata and 2 is linked to water. Any other value returns
            // an empty string.
            switch (rentType)
            {
                case 0:
                    {
                        ret += "Fixed Amount";
                        break;
                    }
                case 1:
                    {
                        ret += "Pro-Rata";
                        break;
                    }
                case 2:
                    {
                        ret += "Linked to Water";
                        break;
                    }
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
