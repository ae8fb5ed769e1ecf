using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using Xunit;

// The tests share the default store and the UV_DATA_DIR setting, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UniFlow.Business.Tests
{
    /// <summary>
    /// What the engine keeps for a process: a new empty store, documents, a task, list entries and
    /// UniVerse records under a fresh UV_DATA_DIR.
    /// </summary>
    public static class TestData
    {
        public static void NewStore()
        {
            XpoDefault.DataLayer = new SimpleDataLayer(new InMemoryDataStore());
            Environment.SetEnvironmentVariable("UV_DATA_DIR", null);
        }

        public static int Document(string addInfo = null)
        {
            UnitOfWork session = new UnitOfWork();
            DocumentProcess document = new DocumentProcess(session) { AddInfo = addInfo };
            session.CommitChanges();
            return document.Id;
        }

        public static int Task()
        {
            UnitOfWork session = new UnitOfWork();
            DocumentTask task = new DocumentTask(session) { Step = new WorkflowStep(session) { No = 2 } };
            session.CommitChanges();
            return task.Id;
        }

        public static void ListEntry(string list, string code, string description, string addInfo = null)
        {
            UnitOfWork session = new UnitOfWork();
            new CompanyListParam(session) { ListName = list, Code = code, Description = description, AddInfo = addInfo };
            session.CommitChanges();
        }

        /// <summary>
        /// Writes a record into a UV file of an account: fields joined by new lines, values by
        /// char 253 and sub-values by char 252, written here as ']' and '\'.
        /// </summary>
        public static void UVRecord(string account, string file, string id, params string[] fields)
        {
            string dataDir = Environment.GetEnvironmentVariable("UV_DATA_DIR");
            if (dataDir == null)
            {
                dataDir = Directory.CreateTempSubdirectory("uvdata").FullName;
                Environment.SetEnvironmentVariable("UV_DATA_DIR", dataDir);
            }
            string folder = Directory.CreateDirectory(Path.Combine(dataDir, account, file)).FullName;
            string text = string.Join("\n", fields).Replace(']', (char)253).Replace('\\', (char)252);
            File.WriteAllText(Path.Combine(folder, id), text);
        }
    }

    public class Progress : ProgressObject
    {
        public readonly List<int> Steps = new List<int>();

        public override void updateProgress(int percent, string message)
        {
            Steps.Add(percent);
        }
    }
}
