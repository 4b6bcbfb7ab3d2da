/*
 * Keeps the upload queue in a SQLite file. Each call opens its own connection (creating the table
 * when absent), runs one statement and disposes the connection, so no connection is shared between
 * calls. Reads return the whole table ordered by CRD_NO. Updates and the delete select by CRD_NO
 * through one parameterised helper. Errors are not thrown: they go to the console and the error
 * log, and the caller gets an empty table or false.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.IO;

namespace Elmetro.Di.FileUpload.Api.Util
{
    /// <summary>
    /// The local upload queue: table FILE_UP_LIST in FileUpList.db beside the program, one row per
    /// file, written by the referral client.
    /// </summary>
    public class FileUpListUtil
    {
        public enum FileUpMode
        {
            REQ,
            SDBK
        }

        /// <summary>
        /// CRD_NO is the primary key, so each update or delete by CRD_NO touches at most one row;
        /// TRY_CNT starts at 0 when a row is written without it.
        /// </summary>
        private const String CreateTable =
            "CREATE TABLE IF NOT EXISTS FILE_UP_LIST (CRD_NO TEXT PRIMARY KEY, YKIHO TEXT, REQ_CD TEXT, REQ_NO TEXT, "
            + "FILE_CD TEXT, IMG_CD TEXT, ETC_IMG_TXT TEXT, FILE_NM TEXT, FILE_PTH TEXT, FILE_SZ TEXT, "
            + "STAT_CD TEXT, STAT_TY TEXT, TRY_CNT INTEGER NOT NULL DEFAULT 0, FILE_CASH TEXT, FILE_SVR TEXT)";

        /// <summary>
        /// The caller owns the returned open connection and must dispose it; the CREATE TABLE IF
        /// NOT EXISTS runs on every open, so a new database file works on first use.
        /// </summary>
        private SqliteConnection Open()
        {
            String path = Path.Combine(System.Windows.Forms.Application.StartupPath, "FileUpList.db");
            SqliteConnection conn = new SqliteConnection(String.Format("Data Source={0}", path));
            conn.Open();
            using (SqliteCommand cmd = new SqliteCommand(CreateTable, conn))
            {
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        public DataTable SelectAllRowsUseDataTable()
        {
            DataTable retval = new DataTable();

            // Any exception, from opening or from the query, is caught below, and the table is
            // returned with whatever rows were filled, often none.
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteDataAdapter adapter = new SqliteDataAdapter("SELECT * FROM FILE_UP_LIST ORDER BY CRD_NO", conn))
                {
                    adapter.Fill(retval);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                new LogUtil().SaveErrorLog(e.Message, "FileUpList", "ERROR");
            }

            return retval;
        }

        /// <summary>
        /// Runs one statement with its values as @p0, @p1, ...; true when a row changed.
        /// </summary>
        private bool Execute(String sql, params String[] values)
        {
            bool retval = false;

            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    // Values are bound by position, e.g. UpdateFileUploadState("A1", "S", "T")
                    // gives @p0 = "A1", @p1 = "S", @p2 = "T", so argument order must match the
                    // placeholders.
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    // An unknown CRD_NO changes no row and gives false, the same result as a
                    // caught error.
                    retval = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                new LogUtil().SaveErrorLog(e.Message, "FileUpList", "ERROR");
            }

            return retval;
        }

        public bool UpdateFileUploadState(String crdNo, String statCd, String statTy)
        {
            return Execute("UPDATE FILE_UP_LIST SET STAT_CD = @p1, STAT_TY = @p2 WHERE CRD_NO = @p0", crdNo, statCd, statTy);
        }

        public bool UpdateFileUploadRetry(String crdNo, String tryCnt)
        {
            // tryCnt arrives as text; SQLite's INTEGER column affinity stores numeric text such as
            // "3" as the integer 3.
            return Execute("UPDATE FILE_UP_LIST SET TRY_CNT = @p1 WHERE CRD_NO = @p0", crdNo, tryCnt);
        }

        public bool UpdateFileUploadCash(String crdNo, String fileCash)
        {
            return Execute("UPDATE FILE_UP_LIST SET FILE_CASH = @p1 WHERE CRD_NO = @p0", crdNo, fileCash);
        }

        public bool UpdateFileUploadSvr(String crdNo, String fileSvr)
        {
            return Execute("UPDATE FILE_UP_LIST SET FILE_SVR = @p1 WHERE CRD_NO = @p0", crdNo, fileSvr);
        }

        public bool DeleteFileUploadList(String crdNo)
        {
            return Execute("DELETE FROM FILE_UP_LIST WHERE CRD_NO = @p0", crdNo);
        }

        /// <summary>
        /// The FileCash folder beside the program, made when missing.
        /// </summary>
        public String GetFileCashingPath()
        {
            // Directory.CreateDirectory on an existing folder just returns it, so this can be
            // called on every pass.
            return Directory.CreateDirectory(Path.Combine(System.Windows.Forms.Application.StartupPath, "FileCash")).FullName;
        }
    }
}
