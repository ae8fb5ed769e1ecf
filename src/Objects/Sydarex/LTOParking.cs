/*
 * Keeps a parking bay count and an escalation percentage and stores them as
 * <data><noBays>n</noBays><escalation>x</escalation></data>. The string constructor parses that
 * shape, GetXML writes it back, and ToString builds a one-line summary for display.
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
    public class LTOParking
    {
        private int noBays;
        private double esclation;

        public LTOParking()
        {
        }

        public LTOParking(string info)
        {
            //<data>
            //<noBays>0</noBays>
            //<escalation>0</escalation>
            //</data>
            if (info == null || info.Equals(String.Empty))
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(info);
            // A missing element leaves its field at zero, and a null or empty string returns
            // before parsing, so both fields stay zero.
            if (doc["data"]["noBays"] != null)
                noBays = Convert.ToInt32(doc["data"]["noBays"].InnerText);
            if (doc["data"]["escalation"] != null)
                esclation = Convert.ToDouble(doc["data"]["escalation"].InnerText);
        }

        public string GetXML()
        {
            string output = "<data>";
            output += "\n<noBays>" + noBays + "</noBays>";
            output += "\n<escalation>" + esclation + "</escalation>";
            output += "\n</data>";
            return output;
        }

        public override string ToString()
        {
            string output = "Parking Bays:" + noBays;
            // The escalation part is added only when it is above zero: 3 bays at 5 give "Parking
            // Bays:3 - Escalation (5 %)", while 3 bays at 0 give just "Parking Bays:3".
            if (esclation > 0)
                output += " - Escalation (" + esclation + " %)";
            return output;
        }

        public int NoBays { get => noBays; set => noBays = value; }
        public double Escalation { get => esclation; set => esclation = value; }
    }
}
