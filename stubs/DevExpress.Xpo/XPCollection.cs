// Stand-in for DevExpress XPO (not served here): collections of persistent objects, loaded from the
// store or copied from another collection, filtered and sorted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    public class SortProperty
    {
        public SortProperty(string propertyName, SortingDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; }
        public SortingDirection Direction { get; }
    }

    public abstract class XPBaseCollection : IEnumerable
    {
        internal readonly List<object> Items = new List<object>();
        internal XPBaseObject Owner;
        internal PropertyInfo Member;
        internal string Association;

        /// <summary>
        /// Hides the objects that do not fit; null shows them all.
        /// </summary>
        public CriteriaOperator Filter { get; set; }

        internal List<object> Visible
        {
            get { return Filter == null ? Items : Items.Where(Filter.Fit).ToList(); }
        }

        public int Count
        {
            get { return Visible.Count; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Visible.GetEnumerator();
        }
    }

    public class XPCollection<T> : XPBaseCollection, IEnumerable<T>
    {
        /// <summary>
        /// The stored T and subclasses that fit the criteria, sorted.
        /// </summary>
        public XPCollection(Session session, CriteriaOperator criteria, params SortProperty[] sorting)
        {
            IEnumerable<object> items = session.LoadAll(typeof(T)).Where(o => criteria == null || criteria.Fit(o));
            foreach (SortProperty sort in sorting)
            {
                Func<object, object> value = o => o.GetType().GetProperty(sort.PropertyName).GetValue(o);
                items = sort.Direction == SortingDirection.Ascending ? items.OrderBy(value) : items.OrderByDescending(value);
            }
            Items.AddRange(items);
        }

        /// <summary>
        /// With loading off, the collection starts empty and holds only what is added to it.
        /// </summary>
        public XPCollection(Session session, bool loadingEnabled)
        {
            if (loadingEnabled)
                Items.AddRange(session.LoadAll(typeof(T)));
        }

        public XPCollection(Session session, XPBaseCollection originalCollection) : this(session, originalCollection, null)
        {
        }

        /// <summary>
        /// A copy of the objects of the other collection that fit the criteria.
        /// </summary>
        public XPCollection(Session session, XPBaseCollection originalCollection, CriteriaOperator criteria)
        {
            Items.AddRange(originalCollection.Visible.Where(o => o is T && (criteria == null || criteria.Fit(o))));
        }

        public T this[int index]
        {
            get { return (T)Visible[index]; }
        }

        /// <summary>
        /// Adding to an association collection sets the object's member to the owner.
        /// </summary>
        public void Add(T obj)
        {
            if (Owner != null)
                Member.SetValue(obj, Owner);
            if (!Items.Contains(obj))
                Items.Add(obj);
        }

        /// <summary>
        /// Removing from an association collection clears the object's member.
        /// </summary>
        public void Remove(T obj)
        {
            if (Owner != null)
                Member.SetValue(obj, null);
            Items.Remove(obj);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Visible.Cast<T>().GetEnumerator();
        }
    }
}

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
        internal abstract bool Fit(object obj);
    }

    public enum BinaryOperatorType
    {
        Equal
    }

    /// <summary>
    /// Compares a member's stored form (a reference's key, a converter's storage value, an enum's
    /// number) with the value (a persistent object's key).
    /// </summary>
    public class BinaryOperator : CriteriaOperator
    {
        readonly string propertyName;
        readonly object value;

        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal)
        {
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
        {
            this.propertyName = propertyName;
            this.value = value;
        }

        internal override bool Fit(object obj)
        {
            PropertyInfo member = obj.GetType().GetProperty(propertyName);
            return Equals(Xpo.ClassInfo.ToStorage(member, member.GetValue(obj)), Xpo.ClassInfo.ToStorage(value));
        }
    }
}
