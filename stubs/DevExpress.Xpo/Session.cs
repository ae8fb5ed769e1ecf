// Stand-in for DevExpress XPO (not served here): sessions over the in-memory store. A Session
// writes at once; a UnitOfWork writes when its changes are committed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    public class Session
    {
        readonly InMemoryDataStore store = XpoDefault.DataLayer.Store;
        readonly Dictionary<(Type, object), XPBaseObject> identityMap = new Dictionary<(Type, object), XPBaseObject>();
        internal readonly List<XPBaseObject> Objects = new List<XPBaseObject>();

        public T GetObjectByKey<T>(object key)
        {
            return (T)GetObjectByKey(typeof(T), key);
        }

        /// <summary>
        /// One object per key in a session: a stored row is built once, through ctor(Session) and
        /// the setters of its members, then OnLoaded.
        /// </summary>
        public object GetObjectByKey(Type type, object key)
        {
            Type root = ClassInfo.Root(type);
            XPBaseObject obj;
            Row row;
            if (!identityMap.TryGetValue((root, key), out obj) && store.Table(root).TryGetValue(key, out row))
            {
                obj = (XPBaseObject)Activator.CreateInstance(row.Type, this);
                obj.IsNew = false;
                obj.Loading = true;
                identityMap[(root, key)] = obj;
                foreach (PropertyInfo member in ClassInfo.Members(row.Type))
                    if (row.Values.ContainsKey(member.Name))
                        member.SetValue(obj, ClassInfo.FromStorage(this, member, row.Values[member.Name]));
                obj.DoLoaded();
                obj.Loading = false;
            }
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        /// <summary>
        /// Loads every stored object of the type and its subclasses into the session.
        /// </summary>
        internal List<XPBaseObject> LoadAll(Type type)
        {
            Type root = ClassInfo.Root(type);
            return store.Table(root).Where(r => type.IsAssignableFrom(r.Value.Type)).ToList()
                .Select(r => (XPBaseObject)GetObjectByKey(type, r.Key)).Where(o => o != null && !o.IsDeleted).ToList();
        }

        internal virtual void SaveObject(XPBaseObject obj)
        {
            Write(new[] { obj });
        }

        internal virtual void DeleteObject(XPBaseObject obj)
        {
            obj.IsDeleted = true;
            if (!obj.IsNew)
                store.Table(ClassInfo.Root(obj.GetType())).Remove(ClassInfo.KeyOf(obj));
        }

        /// <summary>
        /// New objects get their keys first, so that references among them store those keys.
        /// </summary>
        internal void Write(IList<XPBaseObject> objects)
        {
            foreach (XPBaseObject obj in objects.Where(o => o.IsNew))
            {
                PropertyInfo key = ClassInfo.KeyMember(obj.GetType());
                KeyAttribute keyAttribute = key.GetCustomAttribute<KeyAttribute>(true);
                if (keyAttribute.AutoGenerate)
                {
                    Type root = ClassInfo.Root(obj.GetType());
                    store.LastKeys.TryGetValue(root, out int last);
                    store.LastKeys[root] = last + 1;
                    key.SetValue(obj, last + 1);
                }
            }
            foreach (XPBaseObject obj in objects)
            {
                obj.DoSaving();
                Type root = ClassInfo.Root(obj.GetType());
                object key = ClassInfo.KeyOf(obj);
                store.Table(root)[key] = new Row
                {
                    Type = obj.GetType(),
                    Values = ClassInfo.Members(obj.GetType()).ToDictionary(m => m.Name, m => ClassInfo.ToStorage(m, m.GetValue(obj)))
                };
                identityMap[(root, key)] = obj;
                obj.IsNew = false;
                obj.IsChanged = false;
            }
        }
    }

    public class UnitOfWork : Session
    {
        internal override void SaveObject(XPBaseObject obj)
        {
            obj.IsChanged = true;
        }

        internal override void DeleteObject(XPBaseObject obj)
        {
            obj.IsDeleted = true;
        }

        /// <summary>
        /// Writes every object created or changed in this unit of work and drops the deleted ones.
        /// </summary>
        public void CommitChanges()
        {
            foreach (XPBaseObject obj in Objects.Where(o => o.IsDeleted).ToList())
            {
                base.DeleteObject(obj);
                Objects.Remove(obj);
            }
            Write(Objects.Where(o => o.IsNew || o.IsChanged).ToList());
        }
    }
}
