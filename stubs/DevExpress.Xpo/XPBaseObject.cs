// Stand-in for DevExpress XPO (not served here): the base of persistent objects, with their values,
// change tracking and association collections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo
{
    public abstract class XPBaseObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly Dictionary<string, XPBaseCollection> Collections = new Dictionary<string, XPBaseCollection>();
        internal bool IsNew = true;
        internal bool IsChanged;
        internal bool Loading;

        protected XPBaseObject()
        {
        }

        protected XPBaseObject(Session session)
        {
            Session = session;
            session.Objects.Add(this);
        }

        public Session Session { get; }

        public bool IsDeleted { get; internal set; }

        public void Save()
        {
            Session.SaveObject(this);
        }

        /// <summary>
        /// A deleted object leaves the collections of the associations that it belongs to.
        /// </summary>
        public void Delete()
        {
            foreach (PropertyInfo member in GetType().GetProperties().Where(p => typeof(XPBaseObject).IsAssignableFrom(p.PropertyType)))
            {
                AssociationAttribute association = member.GetCustomAttribute<AssociationAttribute>(true);
                if (association != null)
                    foreach (XPBaseCollection collection in AssociationCollections(member.GetValue(this) as XPBaseObject, association.Name))
                        collection.Items.Remove(this);
            }
            Session.DeleteObject(this);
        }

        protected virtual void OnSaving()
        {
        }

        protected virtual void OnLoaded()
        {
        }

        internal void DoSaving()
        {
            OnSaving();
        }

        internal void DoLoaded()
        {
            OnLoaded();
        }

        /// <summary>
        /// In XPO, SetPropertyValue returns a bool and skips the change when the new value equals
        /// the old. Both overloads here return nothing and always call OnChanged.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            object oldValue = propertyValueHolder;
            propertyValueHolder = newValue;
            OnChanged(propertyName, oldValue, newValue);
        }

        protected void SetPropertyValue<T>(string propertyName, T newValue)
        {
            object oldValue = GetPropertyValue(propertyName);
            values[propertyName] = newValue;
            OnChanged(propertyName, oldValue, newValue);
        }

        protected T GetPropertyValue<T>(string propertyName)
        {
            object value = GetPropertyValue(propertyName);
            return value == null ? default(T) : (T)value;
        }

        protected object GetPropertyValue(string propertyName)
        {
            object value;
            values.TryGetValue(propertyName, out value);
            return value;
        }

        /// <summary>
        /// Marks the object changed; a member of an association moves the object from the old
        /// owner's collections into the new owner's.
        /// </summary>
        void OnChanged(string propertyName, object oldValue, object newValue)
        {
            // OnChanged is private here, while in XPO it is a protected virtual member that
            // subclasses can override.
            if (!Loading)
                IsChanged = true;
            AssociationAttribute association = GetType().GetProperty(propertyName)?.GetCustomAttribute<AssociationAttribute>(true);
            if (association == null || ReferenceEquals(oldValue, newValue))
                return;
            foreach (XPBaseCollection collection in AssociationCollections(oldValue as XPBaseObject, association.Name))
                collection.Items.Remove(this);
            foreach (XPBaseCollection collection in AssociationCollections(newValue as XPBaseObject, association.Name))
                if (!collection.Items.Contains(this))
                    collection.Items.Add(this);
        }

        static IEnumerable<XPBaseCollection> AssociationCollections(XPBaseObject owner, string association)
        {
            if (owner == null)
                return Enumerable.Empty<XPBaseCollection>();
            return owner.Collections.Values.Where(c => c.Association == association).ToList();
        }

        /// <summary>
        /// The objects whose member of the same association refers to this one, stored or new in
        /// the session.
        /// </summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            XPBaseCollection collection;
            if (!Collections.TryGetValue(propertyName, out collection))
            {
                string association = GetType().GetProperty(propertyName).GetCustomAttribute<AssociationAttribute>(true).Name;
                PropertyInfo member = typeof(T).GetProperties().First(p => p.PropertyType.IsAssignableFrom(GetType())
                    && p.GetCustomAttribute<AssociationAttribute>(true)?.Name == association);
                collection = new XPCollection<T>(Session, false);
                collection.Owner = this;
                collection.Member = member;
                collection.Association = association;
                Session.LoadAll(typeof(T));
                collection.Items.AddRange(Session.Objects.Where(o => o is T && !o.IsDeleted && member.GetValue(o) == this));
                Collections[propertyName] = collection;
            }
            return (XPCollection<T>)collection;
        }
    }

    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject()
        {
        }
        protected XPLiteObject(Session session) : base(session) { }
    }

    public abstract class XPObject : XPBaseObject
    {
        int oid;

        protected XPObject()
        {
        }
        protected XPObject(Session session) : base(session) { }

        [Key(true)]
        public int Oid
        {
            get { return oid; }
            set { SetPropertyValue("Oid", ref oid, value); }
        }
    }
}
