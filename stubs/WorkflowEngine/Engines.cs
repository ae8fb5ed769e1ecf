// Stand-in for the host workflow engine (the program that loads this plug-in): its parameter
// lookups, display helpers and value converters, plain.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using WorkflowEngine.SystemObjects;

namespace WorkflowEngine.Engines
{
    /// <summary>
    /// Finds company list entries in the store; company parameters are the entries of the list
    /// CompanyParameter, with the name as code and the value as description.
    /// </summary>
    public static class ParamEngine
    {
        public static CompanyListParam getCompanyListObject(Session session, string list, string code)
        {
            return new XPCollection<CompanyListParam>(session, new BinaryOperator("ListName", list)).FirstOrDefault(p => p.Code == code);
        }

        public static CompanyListParam getCompanyListObjectDesc(Session session, string list, string description)
        {
            return new XPCollection<CompanyListParam>(session, new BinaryOperator("ListName", list)).FirstOrDefault(p => p.Description == description);
        }

        public static string getCompanyParameter(Session session, string name)
        {
            return getCompanyListObject(session, "CompanyParameter", name)?.Description;
        }
    }
}

namespace WorkflowEngine.Utilities
{
    public static class DisplayFunctions
    {
        public static int GetEnumInt<T>(T value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// The value's Description attribute, else its name.
        /// </summary>
        public static string GetEnumDescription<T>(T value)
        {
            DescriptionAttribute description = typeof(T).GetField(value.ToString()).GetCustomAttribute<DescriptionAttribute>();
            return description == null ? value.ToString() : description.Description;
        }
    }
}

namespace WorkflowEngine.Converters
{
    /// <summary>
    /// Stores an enum as its number.
    /// </summary>
    public class EnumValueConverter<T> : ValueConverter
    {
        public override object ConvertToStorageType(object value)
        {
            return Convert.ToInt32(value);
        }

        public override object ConvertFromStorageType(object value)
        {
            return Enum.ToObject(typeof(T), value);
        }
    }

    public class NullableValueConverter<T> : ValueConverter where T : struct
    {
        public override object ConvertToStorageType(object value)
        {
            return value;
        }

        public override object ConvertFromStorageType(object value)
        {
            return (T?)value;
        }
    }

    /// <summary>
    /// Stores an info object as its text and builds it back through its string constructor.
    /// </summary>
    public class InfoValueConverter<T> : ValueConverter
    {
        public override object ConvertToStorageType(object value)
        {
            return value?.ToString();
        }

        public override object ConvertFromStorageType(object value)
        {
            return value == null ? null : Activator.CreateInstance(typeof(T), value);
        }
    }
}
