/*
 * Represents a unit record kept in the TrnUVUnit table and loads it from a U2 back end.
 * GetUnitInfo connects for the given portfolio, calls a subroutine with the unit key, fills the
 * linked UVProperty from the result and then the unit's own fields, and disconnects in a finally
 * block.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using IBMU2.UODOTNET;
using WorkflowEngine.Utilities;
using WorkflowEngine.SystemObjects;
using UniFlow.Business.Objects.Ellano;

namespace UniFlow.Business.XPO.Sydarex
{
    [Persistent("TrnUVUnit")]
    public class UVUnit : XPLiteObject
    {
        private int id;
        private UVProperty property;
        private string uvKey;
        private UVPropertyUser owner;
        private string unitType;
        private double area;
        private string standNumber;

        public UVUnit()
        {
        }

        public UVUnit(Session session) : base(session) { }


        /// <summary>
        /// The key takes the form property*unit: for "ABC*12" the property key becomes "ABC" and
        /// ToString shows "12".
        /// </summary>
        public void GetUnitInfo(string portFolio,string uvKey)
        {
            UVConnectionObject uvConnection = null;
            try
            {

                String dummy = String.Empty;
                uvConnection = UVConnectionObject.connect(this.Session, portFolio);
                uvConnection.setupSub1("SY.UPINFO.UNIFLOW", 2);
                uvConnection.uvSubroutine.ResetArgs();
                // Argument 0 goes in empty and carries the result back; argument 1 passes the key.
                uvConnection.uvSubroutine.SetArg(0, dummy);
                uvConnection.uvSubroutine.SetArg(1, uvKey);
                uvConnection.uvSubroutine.Call();

                UniDynArray retDynArray = uvConnection.uvSubroutine.GetArgDynArray(0);
                // A first field starting with "ERROR" makes the call throw with the message from
                // field 2, before any field of this object changes.
                if (retDynArray.Extract(1).StringValue.StartsWith("ERROR"))
                {
                    throw new Exception(retDynArray.Extract(2).StringValue);
                }
                this.uvKey = uvKey;
                if (property == null)
                    property = new UVProperty(this.Session);
                property.Porfolio = portFolio;
                property.UVKey = uvKey.Split('*')[0];
                // The property is parsed before the unit, so an exception there leaves the unit's
                // area, type and stand number unchanged.
                property.ParseInfo(retDynArray);
                this.ParseInfo(retDynArray);
            }
            finally
            {
                // Runs on success and on exception, and is skipped only when connect threw before
                // returning a connection.
                if (uvConnection != null)
                    uvConnection.disconnect();
            }
        }

        public void ParseInfo(UniDynArray array)
        {
            this.area = Convert.ToDouble(array.Extract(5).StringValue);
            this.unitType = array.Extract(6).StringValue;
            this.standNumber = array.Extract(7).StringValue;
        }

        [Key(true)]
        public int Id { get => id; set => SetPropertyValue("Id", ref id, value); }
        public string UVKey { get => uvKey; set => SetPropertyValue("UVKey", ref uvKey, value); }
        public UVProperty Property { get => property; set => SetPropertyValue("Property", ref property, value); }
        public UVPropertyUser Owner { get => owner; set => SetPropertyValue("Owner", ref owner, value); }
        public string UnitType { get => unitType; set => SetPropertyValue("UnitType", ref unitType, value); }
        public double Area { get => area; set => SetPropertyValue("Area", ref area, value); }
        public string StandNumber { get => standNumber; set => SetPropertyValue("StandNumber", ref standNumber, value); }

        public override string ToString()
        {
            // The key must contain a star; without one, index 1 is out of range and this throws.
            if (uvKey == null)
                return String.Empty;
            else
                return uvKey.Split('*')[1];
        }
    }
}
