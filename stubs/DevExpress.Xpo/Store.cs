// Stand-in for DevExpress XPO (not served here): one in-memory store per process, and what the
// sessions know of the persistent classes (members, key, class hierarchy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    /// <summary>
    /// Holds the data layer that new sessions read and write; the host or a test sets a new one.
    /// </summary>
    public static class XpoDefault
    {
        public static SimpleDataLayer DataLayer { get; set; } = new SimpleDataLayer(new InMemoryDataStore());
    }

    public class SimpleDataLayer
    {
        public SimpleDataLayer(InMemoryDataStore store)
        {
            Store = store;
        }

        public InMemoryDataStore Store { get; }
    }

    /// <summary>
    /// A stored object: its concrete type and its members in their stored form.
    /// </summary>
    internal class Row
    {
        public Type Type;
        public Dictionary<string, object> Values;
    }

    internal static class ClassInfo
    {
        static readonly Type[] bases = { typeof(XPBaseObject), typeof(XPLiteObject), typeof(XPObject), typeof(object) };

        /// <summary>
        /// The top persistent class of the hierarchy; keys are numbered and looked up per root.
        /// </summary>
        public static Type Root(Type type)
        {
            while (!bases.Contains(type.BaseType))
                type = type.BaseType;
            return type;
        }

        public static IEnumerable<PropertyInfo> Members(Type type)
        {
            return type.GetProperties().Where(p => p.GetSetMethod() != null && p.GetGetMethod() != null
                && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(NonPersistentAttribute), true)
                && !typeof(XPBaseCollection).IsAssignableFrom(p.PropertyType));
        }

        public static PropertyInfo KeyMember(Type type)
        {
            return type.GetProperties().First(p => p.IsDefined(typeof(KeyAttribute), true));
        }

        /// <summary>
        /// The key of an object; a key that is a reference is the referenced object's key.
        /// </summary>
        public static object KeyOf(XPBaseObject obj)
        {
            return ToStorage(KeyMember(obj.GetType()), KeyMember(obj.GetType()).GetValue(obj));
        }

        /// <summary>
        /// A reference is stored as its key, a converted member as the converter gives it and an
        /// enum as its number.
        /// </summary>
        public static object ToStorage(PropertyInfo member, object value)
        {
            ValueConverterAttribute converter = member?.GetCustomAttribute<ValueConverterAttribute>(true);
            if (converter != null)
                return converter.Converter.ConvertToStorageType(value);
            return ToStorage(value);
        }

        public static object ToStorage(object value)
        {
            if (value is XPBaseObject obj)
                return KeyOf(obj);
            if (value is Enum)
                return Convert.ToInt32(value);
            return value;
        }

        public static object FromStorage(Session session, PropertyInfo member, object value)
        {
            ValueConverterAttribute converter = member.GetCustomAttribute<ValueConverterAttribute>(true);
            if (converter != null)
                return converter.Converter.ConvertFromStorageType(value);
            if (value == null)
                return null;
            if (typeof(XPBaseObject).IsAssignableFrom(member.PropertyType))
                return session.GetObjectByKey(member.PropertyType, value);
            if (member.PropertyType.IsEnum)
                return Enum.ToObject(member.PropertyType, value);
            return value;
        }
    }
}

namespace DevExpress.Xpo.DB
{
    public enum SortingDirection
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// The rows of every persistent class, by class hierarchy and key, and the last number given
    /// to an automatic key of each hierarchy.
    /// </summary>
    public class InMemoryDataStore
    {
        internal readonly Dictionary<Type, Dictionary<object, Row>> Tables = new Dictionary<Type, Dictionary<object, Row>>();
        internal readonly Dictionary<Type, int> LastKeys = new Dictionary<Type, int>();

        internal Dictionary<object, Row> Table(Type root)
        {
            if (!Tables.ContainsKey(root))
                Tables[root] = new Dictionary<object, Row>();
            return Tables[root];
        }
    }
}
