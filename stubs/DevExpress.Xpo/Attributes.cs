// Stand-in for DevExpress XPO (not served here): the attributes that mark persistent classes and members.
using System;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    [AttributeUsage(AttributeTargets.All)]
    public class PersistentAttribute : Attribute
    {
        public PersistentAttribute()
        {
        }
        /// <summary>
        /// This stub ignores the column name; XPO maps the member to a column of that name.
        /// </summary>
        public PersistentAttribute(string mapTo)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class NonPersistentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
        public KeyAttribute(bool autoGenerate)
        {
            AutoGenerate = autoGenerate;
        }

        public bool AutoGenerate { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AggregatedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SizeAttribute : Attribute
    {
        /// <summary>
        /// This stub ignores the size; XPO uses it as the size of the column.
        /// </summary>
        public SizeAttribute(int size)
        {
        }
    }

    /// <summary>
    /// The member is stored in the form its converter gives and converted back on load.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ValueConverterAttribute : Attribute
    {
        public ValueConverterAttribute(Type converterType)
        {
            Converter = (ValueConverter)Activator.CreateInstance(converterType);
        }

        public ValueConverter Converter { get; }
    }
}

namespace DevExpress.Xpo.Metadata
{
    public abstract class ValueConverter
    {
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
    }
}
