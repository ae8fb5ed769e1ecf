/*
 * Keeps a store room area and an escalation percentage and stores them as
 * <data><area>a</area><escalation>x</escalation></data>. The string constructor parses that shape,
 * GetXML writes it back and ToString builds a one-line summary.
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
    public class LTOStoreRoom
    {
        private double area;
        private double esclation;

        public LTOStoreRoom()
        {
        }

        public LTOStoreRoom(string info)
        {
            //<data>
            //<area>0</area>
            //<escalation>0</escalation>
            //</data>
            if (info == null || info.Equals(String.Empty))
                return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(info);
            if (doc["data"]["area"] != null)
                area = Convert.ToDouble(doc["data"]["area"].InnerText);
            if (doc["data"]["escalation"] != null)
                esclation = Convert.ToDouble(doc["data"]["escalation"].InnerText);
        }

        public string GetXML()
        {
            string output = "<data>";
            output += "\n<area>" + area + "</area>";
            output += "\n<escalation>" + esclation + "</escalation>";
            output += "\n</data>";
            return output;
        }

        public override string ToString()
        {
            // For area 120.5 and escalation 0 this gives "Total Area 120.5m2"; with escalation 8
            // it becomes "Total Area 120.5m2 - Escalation (8 %)".
            string output = "Total Area " + area + "m2";
            if (esclation > 0)
                output += " - Escalation (" + esclation + " %)";
            return output;
        }

        public double Area { get => area; set => area = value; }
        public double Escalation { get => esclation; set => esclation = value; }
    }
}
