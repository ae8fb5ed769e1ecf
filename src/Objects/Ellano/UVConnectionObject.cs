/*
 * Wraps one UniObjects session with four parallel slots, each pairing an open file, the last
 * record read from it and a prepared subroutine, so a caller can use up to four files over a
 * single connection. The constructor opens the session and every other method depends on it.
 * openFileN must run before readRecordN, because a read goes through slot N's file and stores the
 * result in uvRecordN, replacing the previous record. Callers also use the session and slot fields
 * directly, for example to build select lists. disconnect releases every slot and closes the
 * session, and should be the last call.
 */
using System;

namespace UniFlow.Business.Objects.Ellano
{
    class UVConnectionObject
    {
        /// <summary>
        /// Opened by the constructor and shared by every file and subroutine created here;
        /// disconnect closes it.
        /// </summary>
        public IBMU2.UODOTNET.UniSession uvSession;
        /// <summary>
        /// Subroutine slots filled by setupSubN and disposed by disconnect; nothing here runs them,
        /// so callers set arguments and call them through these fields.
        /// </summary>
        public IBMU2.UODOTNET.UniSubroutine uvSubroutine;
        public IBMU2.UODOTNET.UniSubroutine uvSubroutine2;
        public IBMU2.UODOTNET.UniSubroutine uvSubroutine3;
        public IBMU2.UODOTNET.UniSubroutine uvSubroutine4;

        /// <summary>
        /// File slots; openFileN replaces its slot, so each slot holds at most one file at a time.
        /// </summary>
        public IBMU2.UODOTNET.UniFile uvFile;
        public IBMU2.UODOTNET.UniFile uvFile2;
        public IBMU2.UODOTNET.UniFile uvFile3;
        public IBMU2.UODOTNET.UniFile uvFile4;

        /// <summary>
        /// Each holds the result of the latest readRecordN for the matching file slot and is
        /// overwritten by the next read.
        /// </summary>
        public IBMU2.UODOTNET.UniDynArray uvRecord;
        public IBMU2.UODOTNET.UniDynArray uvRecord2;
        public IBMU2.UODOTNET.UniDynArray uvRecord3;
        public IBMU2.UODOTNET.UniDynArray uvRecord4;


        /// <summary>
        /// A null portNo selects the session overload without a port. Any other value is parsed
        /// with Convert.ToInt32, so non-numeric text throws FormatException before a connection is
        /// tried. A failing open lets the exception escape the constructor.
        /// </summary>
        public UVConnectionObject(string host, string portNo, string user, string password, string account)
        {
            if (portNo != null)
                uvSession = IBMU2.UODOTNET.UniObjects.OpenSession(host, Convert.ToInt32(portNo), user, password, account, "uvcs");
            else
                uvSession = IBMU2.UODOTNET.UniObjects.OpenSession(host, user, password, account, "uvcs");

        }

        /// <summary>
        /// Closes the file slot 1 held, if it is still open, before creating the new one, so
        /// reopening the slot does not leave the earlier file open. With lockFile false the file
        /// keeps the lock and release strategies CreateUniFile gave it.
        /// </summary>
        public void openFile1(string filename, bool lockFile)
        {
            if (uvFile != null)
                if (uvFile.IsFileOpen)
                    uvFile.Close();

            uvFile = uvSession.CreateUniFile(filename);
            if (lockFile == true)
            {
                uvFile.UniFileLockStrategy = 1;
                uvFile.UniFileReleaseStrategy = 1;
            }
        }

        /// <summary>
        /// Needs openFile1 first, because with uvFile null this throws NullReferenceException.
        /// Creditor.refreshCreditors calls this once per key and reads field 1 from uvRecord
        /// straight after.
        /// </summary>
        public void readRecord1(string id)
        {
            uvRecord = uvFile.Read(id);
        }


        /// <summary>
        /// Prepares subroutine slot 1 on the shared session with parms arguments, replacing any
        /// earlier subroutine in the slot.
        /// </summary>
        public void setupSub1(string subName, int parms)
        {
            uvSubroutine = uvSession.CreateUniSubroutine(subName, parms);
        }

        /// <summary>
        /// Same steps as openFile1, applied to slot 2; slots 3 and 4 follow the same pattern.
        /// </summary>
        public void openFile2(string filename, bool lockFile)
        {
            if (uvFile2 != null)
                if (uvFile2.IsFileOpen)
                    uvFile2.Close();

            uvFile2 = uvSession.CreateUniFile(filename);
            if (lockFile == true)
            {
                uvFile2.UniFileLockStrategy = 1;
                uvFile2.UniFileReleaseStrategy = 1;
            }
        }

        public void readRecord2(string id)
        {
            uvRecord2 = uvFile2.Read(id);
        }


        public void setupSub2(string subName, int parms)
        {
            uvSubroutine2 = uvSession.CreateUniSubroutine(subName, parms);
        }


        public void openFile3(string filename, bool lockFile)
        {
            if (uvFile3 != null)
                if (uvFile3.IsFileOpen)
                    uvFile3.Close();

            uvFile3 = uvSession.CreateUniFile(filename);
            if (lockFile == true)
            {
                uvFile3.UniFileLockStrategy = 1;
                uvFile3.UniFileReleaseStrategy = 1;
            }
        }

        public void readRecord3(string id)
        {
            uvRecord3 = uvFile3.Read(id);
        }


        public void setupSub3(string subName, int parms)
        {
            uvSubroutine3 = uvSession.CreateUniSubroutine(subName, parms);
        }

        public void openFile4(string filename, bool lockFile)
        {
            if (uvFile4 != null)
                if (uvFile4.IsFileOpen)
                    uvFile4.Close();

            uvFile4 = uvSession.CreateUniFile(filename);
            if (lockFile == true)
            {
                uvFile4.UniFileLockStrategy = 1;
                uvFile4.UniFileReleaseStrategy = 1;
            }
        }

        public void readRecord4(string id)
        {
            uvRecord4 = uvFile4.Read(id);
        }


        public void setupSub4(string subName, int parms)
        {
            uvSubroutine4 = uvSession.CreateUniSubroutine(subName, parms);
        }

        /// <summary>
        /// Tears down in a fixed order. For each file slot it releases a held record lock, closes
        /// the file while ignoring any error from Close, disposes it and clears the field; then it
        /// disposes and clears the four subroutines. Any other exception is written to the console
        /// and skips the remaining steps, but the finally block still closes the session if it is
        /// active. Cleared fields make the slot steps no-ops on a later call.
        /// </summary>
        public void disconnect()
        {
            try
            {
                if (uvFile != null)
                {
                    // The lock check runs only once the file has a current record id.
                    if (!uvFile.RecordID.Equals(string.Empty) && uvFile.IsRecordLocked())
                        uvFile.UnlockRecord();

                    if (uvFile.IsFileOpen)
                        try
                        {
                            uvFile.Close();
                        }
                        catch
                        {
                        }
                    uvFile.Dispose();
                    uvFile = null;
                }


                if (uvFile2 != null)
                {
                    if (!uvFile2.RecordID.Equals(string.Empty) && uvFile2.IsRecordLocked())
                        uvFile2.UnlockRecord();

                    if (uvFile2.IsFileOpen)
                        try
                        {
                            uvFile2.Close();
                        }
                        catch
                        {
                        }
                    uvFile2.Dispose();
                    uvFile2 = null;
                }

                if (uvFile3 != null)
                {
                    if (!uvFile3.RecordID.Equals(string.Empty) && uvFile3.IsRecordLocked())
                        uvFile3.UnlockRecord();

                    if (uvFile3.IsFileOpen)
                        try
                        {
                            uvFile3.Close();
                        }
                        catch
                        {
                        }
                    uvFile3.Dispose();
                    uvFile3 = null;
                }

                if (uvFile4 != null)
                {
                    if (!uvFile4.RecordID.Equals(string.Empty) && uvFile4.IsRecordLocked())
                        uvFile4.UnlockRecord();

                    if (uvFile4.IsFileOpen)
                        try
                        {
                            uvFile4.Close();
                        }
                        catch
                        {
                        }
                    uvFile4.Dispose();
                    uvFile4 = null;
                }


                if (uvSubroutine != null)
                {
                    uvSubroutine.Dispose();
                    uvSubroutine = null;
                }

                if (uvSubroutine2 != null)
                {
                    uvSubroutine2.Dispose();
                    uvSubroutine2 = null;
                }


                if (uvSubroutine3 != null)
                {
                    uvSubroutine3.Dispose();
                    uvSubroutine3 = null;
                }


                if (uvSubroutine4 != null)
                {
                    uvSubroutine4.Dispose();
                    uvSubroutine4 = null;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("UV - " + ex.Message);
            }
            finally
            {
                if (uvSession != null)
                    if (uvSession.IsActive)
                        IBMU2.UODOTNET.UniObjects.CloseSession(uvSession);
            }
        }


        /// <summary>
        /// Reads the host from the company parameter "UVHost" and the login from "UVUser" and
        /// "UVPassword", and connects with no explicit port; failures are rethrown wrapped in a
        /// generic message with the cause as inner exception.
        /// </summary>
        public static UVConnectionObject connect(DevExpress.Xpo.Session session, string account)
        {
            // The host is read outside the try, so a failure here is not wrapped in the generic
            // message.
            string host = WorkflowEngine.Engines.ParamEngine.getCompanyParameter(session, "UVHost");
            try
            {
                return new UVConnectionObject(host, null, WorkflowEngine.Engines.ParamEngine.getCompanyParameter(session, "UVUser"), WorkflowEngine.Engines.ParamEngine.getCompanyParameter(session, "UVPassword"), account);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to establish a connection to the UV Server", ex);
            }
            
        }

    }

}
