// Stand-in for IBM UniObjects for .NET (not served here): a UniVerse server on local files. Each
// account is a folder under the folder that the setting UV_DATA_DIR names; a UV file is a folder in
// its account and a record a text file in it named by its id, one field a line, values split by
// char 253 and sub-values by char 252. A catalogued subroutine is a UV file of its name whose
// records are its answers. The host name is never dialled.
using System;
using System.IO;
using System.Linq;

namespace IBMU2.UODOTNET
{
    public static class UniObjects
    {
        public static UniSession OpenSession(string host, string user, string password, string account, string service)
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("UV_DATA_DIR") ?? string.Empty, account);
            if (!Directory.Exists(folder))
                throw new Exception("Account " + account + " not found on " + host);
            return new UniSession(folder);
        }

        public static UniSession OpenSession(string host, int port, string user, string password, string account, string service)
        {
            return OpenSession(host, user, password, account, service);
        }

        public static void CloseSession(UniSession session)
        {
            session.IsActive = false;
        }
    }

    public class UniSession
    {
        readonly string account;

        internal UniSession(string account)
        {
            this.account = account;
            IsActive = true;
        }

        public bool IsActive { get; internal set; }

        public UniFile CreateUniFile(string fileName)
        {
            string folder = Path.Combine(account, fileName);
            if (!Directory.Exists(folder))
                throw new Exception("File " + fileName + " not found");
            return new UniFile(folder);
        }

        public UniSubroutine CreateUniSubroutine(string routineName, int numArgs)
        {
            return new UniSubroutine(CreateUniFile(routineName), numArgs);
        }

        public UniSelectList CreateUniSelectList(int listNumber)
        {
            return new UniSelectList();
        }
    }

    public class UniFile : IDisposable
    {
        readonly string folder;
        bool locked;

        internal UniFile(string folder)
        {
            this.folder = folder;
            IsFileOpen = true;
            RecordID = string.Empty;
        }

        internal string Folder
        {
            get { return folder; }
        }

        public bool IsFileOpen { get; private set; }
        public string RecordID { get; private set; }
        public int UniFileLockStrategy { get; set; }
        public int UniFileReleaseStrategy { get; set; }

        /// <summary>
        /// Reads a record; with a lock strategy set, the record stays locked until unlocked.
        /// </summary>
        public UniDynArray Read(string recordID)
        {
            string path = Path.Combine(folder, recordID);
            if (!File.Exists(path))
                throw new Exception("Record " + recordID + " not found");
            RecordID = recordID;
            locked = UniFileLockStrategy != 0;
            return new UniDynArray(File.ReadAllText(path).TrimEnd('\n').Replace("\r", string.Empty).Replace('\n', UniDynArray.FM));
        }

        public bool IsRecordLocked()
        {
            return locked;
        }

        public void UnlockRecord()
        {
            locked = false;
        }

        public void Close()
        {
            IsFileOpen = false;
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>
    /// Calls a subroutine: reads the answer whose id is the last argument into argument 0.
    /// </summary>
    public class UniSubroutine : IDisposable
    {
        readonly UniFile file;
        readonly string[] args;

        internal UniSubroutine(UniFile file, int numArgs)
        {
            this.file = file;
            args = new string[numArgs];
        }

        public void ResetArgs()
        {
            for (int n = 0; n < args.Length; n++)
                args[n] = string.Empty;
        }

        public void SetArg(int index, string value)
        {
            args[index] = value;
        }

        public void Call()
        {
            args[0] = file.Read(args[args.Length - 1]).StringValue;
        }

        public UniDynArray GetArgDynArray(int index)
        {
            return new UniDynArray(args[index]);
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }

    public class UniSelectList : IDisposable
    {
        string[] ids = new string[0];

        /// <summary>
        /// Fills the list with every record id of the file.
        /// </summary>
        public void Select(UniFile file)
        {
            ids = Directory.GetFiles(file.Folder).Select(Path.GetFileName).OrderBy(id => id, StringComparer.Ordinal).ToArray();
        }

        public string[] ReadListAsStringArray()
        {
            return ids;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A dynamic array: fields split by char 254, values by 253, sub-values by 252; positions are
    /// 1-based and empty past the end.
    /// </summary>
    public class UniDynArray
    {
        internal const char FM = (char)254;
        const char VM = (char)253;
        const char SM = (char)252;

        internal UniDynArray(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }

        public UniDynArray Extract(int field)
        {
            return new UniDynArray(Part(StringValue, FM, field));
        }

        public UniDynArray Extract(int field, int value)
        {
            return new UniDynArray(Part(Part(StringValue, FM, field), VM, value));
        }

        public UniDynArray Extract(int field, int value, int subValue)
        {
            return new UniDynArray(Part(Part(Part(StringValue, FM, field), VM, value), SM, subValue));
        }

        /// <summary>
        /// The number of values in the field; 0 when it is empty.
        /// </summary>
        public int Dcount(int field)
        {
            string text = Part(StringValue, FM, field);
            return text.Length == 0 ? 0 : text.Split(VM).Length;
        }

        public override string ToString()
        {
            return StringValue;
        }

        static string Part(string text, char mark, int position)
        {
            string[] parts = text.Split(mark);
            return position >= 1 && position <= parts.Length ? parts[position - 1] : string.Empty;
        }
    }
}
