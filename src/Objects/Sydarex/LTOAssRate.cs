/*
 * Holds one rent-type number and moves it to and from a small XML string,
 * <data><type>n</type></data>. The string constructor reads the shape GetXML writes, so a value
 * survives the round trip, and ToString turns the number into a display label.
 */
using System;
using System.Xml;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using DevExpress.Xpo;
using WorkflowEngine.Engines;
using WorkflowEngine.Utilities;
using WorkflowEngine.InfoObjects;

namespace UniFlow.Business.Objects.Sydarex
{
    public class LTOAssRate
    {
        private int rentType;

        public LTOAssRate()
        {
        }

        public LTOAssRate(string info)
        {
            //<data>
            //<type>0</type>
            //</data>
            if (info == null || info.Equals(String.Empty))
                return;
            XmlDocument doc = new XmlDocument();
            // With no resolver the parser fetches no external DTDs or entities while loading the
            // string.
            doc.XmlResolver = null;
            doc.LoadXml(info);
            if (doc["data"]["type"] != null)
                rentType = Convert.ToInt32(doc["data"]["type"].InnerText);

        }

        public string GetXML()
        {
            string output = "<data>";
            output += "\n<type>" + rentType + "</type>";
            output += "\n</data>";
            return output;
        }

        public override string ToString()
        {
            string output = String.Empty;
            // Only 0 reads as a per-square-metre rate; every other value, such as 1 or -1, shows
            // as "Pro-Rata".
            if (rentType == 0)
                output += "Rate per M2";
            else
                output += "Pro-Rata";
            return output;
        }

        public int RentType { get => rentType; set => rentType = value; }
    }
}
