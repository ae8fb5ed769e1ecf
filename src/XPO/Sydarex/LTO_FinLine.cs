/*
 * Stores one financial line of an LTO lease: an amount, a ListParam type, and a settings object
 * saved as XML in Data. The type's AddInfo names the settings class, such as LTORent or LTOWater,
 * and createDataObject builds it through reflection from the loaded XML when there is any.
 * OnLoaded reads Data and then builds the object. OnSaving calls the object's GetXML and writes
 * the result back to Data, so changes to DataObject are kept only through a save. ToString and
 * DataInfo both give the object's own label.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using System.Reflection;

namespace UniFlow.Business.XPO.Sydarex
{
    [PersistentAttribute("TrnLTOFinLine")]
    public class LTO_FinLine : XPLiteObject
    {
        int id = 0;
        LTO lease = null;
        ListParam param = null;
        double amount = 0;
        /// <summary>
        /// Any object with a public GetXML method and a string constructor works, like the settings
        /// classes under Objects.Sydarex.
        /// </summary>
        object dataObject = null;
        /// <summary>
        /// Set only in OnLoaded. It still holds the loaded XML later, when Type is changed.
        /// </summary>
        string dataXML = null;

        public LTO_FinLine()
        {
        }
        public LTO_FinLine(Session session) : base(session) { }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Data is read before createDataObject so the object is built from the saved XML and
            // not from defaults.
            dataXML = GetPropertyValue<string>("Data");
            createDataObject();
        }

        protected override void OnSaving()
        {
            if (dataObject != null)
            {
                // Calls the public instance GetXML through reflection. An object without that
                // method throws MissingMethodException.
                string xml = Convert.ToString(dataObject.GetType().InvokeMember("GetXML", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, dataObject, null));
                this.SetPropertyValue<string>("Data", xml);
            }
            // Data is written before the base step, so the saved row carries the current settings
            // XML.
            base.OnSaving();
        }

        public override string ToString()
        {
            if (dataObject != null)
            {
                return dataObject.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public double Amount
        {
            get { return amount; }
            set { SetPropertyValue("Amount", ref amount, value); }
        }

        [PersistentAttribute("LTOId"), Association("LTO-FinLine")]
        public LTO Lease
        {
            get { return lease; }
            set { SetPropertyValue("Lease", ref lease, value); }
        }

        public ListParam Type
        {
            get { return param; }
            // Changing the type rebuilds the object. On a new line this gives defaults. On a
            // loaded line it passes the XML saved under the old type to the new class, which reads
            // only the elements it knows.
            set { SetPropertyValue("Type", ref param, value); createDataObject(); }
        }

        /// <summary>
        /// The settings object's XML, written on saving and read on load.
        /// </summary>
        [Size(-1)]
        public string Data
        {
            get { return GetPropertyValue<string>("Data"); }
            set { SetPropertyValue<string>("Data", value); }
        }

        [NonPersistent]
        public string DataInfo
        {
            get
            {
                if (dataObject != null)
                {
                    return dataObject.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [NonPersistent]
        public object DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        [NonPersistent]
        public string UserControl
        {
            get
            {
                // Needs Type to be set, and returns the text before the first '|'. AddInfo with no
                // '|' returns the whole string.
                string[] info = param.AddInfo.Split('|');
                return info[0];

            }
        }

        [NonPersistent]
        public string Description
        {
            get
            {
                // With no type, the description is an empty string.
                if (param == null)
                {
                    return string.Empty;
                }
                else
                {
                    return param.Description;
                }
            }
        }

        /// <summary>
        /// AddInfo is "control|class". The class is the name after "UniFlow.Business.", e.g.
        /// "Objects.Sydarex.LTORent". With no type, no second field, or an empty one, the current
        /// object is left as it is.
        /// </summary>
        private void createDataObject()
        {
            if (param == null)
                return;
            string[] info = param.AddInfo.Split('|');
            if (info.Length > 1)
            {
                if (!info[1].Equals(string.Empty))
                {
                    // For example, "ctl|Objects.Sydarex.LTORent" gives
                    // "UniFlow.Business.Objects.Sydarex.LTORent".
                    string typeName = "UniFlow.Business." + info[1];
                    if (dataXML == null)
                    {
                        // An unknown type name makes GetType return null, and CreateInstance then
                        // throws ArgumentNullException.
                        dataObject = Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(typeName));
                    }
                    else
                    {
                        // Uses the class's string constructor, which reads the settings from the
                        // XML.
                        dataObject = Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(typeName), dataXML);
                    }

                }
            }
        }
    }
}
