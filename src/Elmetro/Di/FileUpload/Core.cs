/*
 * Drives a file upload queue: each queued row is copied into a local cache folder, checked as
 * DICOM, pre-registered with the server, uploaded, and then attached to its request or opinion
 * record through ServiceLibrary, after which the cache copy and the queue row are deleted.
 * LoadConfig must run first. It fills the static cfg* fields from this program's settings and from
 * the hiraiea.exe config, and every server URL and the token service are built from those fields.
 * UploadList walks the queue through UploadRow, which returns the name of the stage that failed,
 * and a failed row is marked and counts a retry. The static RUN, STOP and ICON fields let other
 * code watch or halt a pass and show its outcome.
 */
using Elmetro.Di.FileUpload.Api.Enum;
using Elmetro.Di.FileUpload.Api.Model.Common;
using Elmetro.Di.FileUpload.Api.Util;
using Elmetro.Di.Com.Model;
using Elmetro.Di.Com.Enum;
using Elmetro.Di.Com.Service.Library;
using Elmetro.Token.Model;
using Elmetro.Token.Service;
using org.dcm4che3.data;
using org.dcm4che3.io;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Elmetro.Di.FileUpload
{
    /// <summary>
    /// Config, token, HTTP clients and queue access are all static, so every instance returned by
    /// GetInstance works on the same shared state; only the log helper is per instance.
    /// </summary>
    class Core
    {
        /// <summary>
        /// Win32 message number of WM_COPYDATA, sent with SendMessage to pass a CDS block to
        /// another window.
        /// </summary>
        public const int WM_COPYDATA = 74;

        /// <summary>
        /// Win32 lookup of a top-level window by class name and title; a zero handle means no
        /// window matched.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// lParam is passed by reference so the CDS struct is marshalled as a pointer, which is the
        /// form WM_COPYDATA expects.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint wMsg, IntPtr wParam, ref CDS lParam);

        /// <summary>
        /// Returns a system-wide message number for the string; every process that registers the
        /// same string gets the same number.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage")]
        public static extern uint RegisterWindowMessage(String lpString);

        /// <summary>
        /// Laid out like Win32 COPYDATASTRUCT: dwData is a caller-defined value, cbData is the byte
        /// count of the data, and lpData is marshalled as a pointer to a null-terminated ANSI
        /// string, so cbData has to match that encoded length.
        /// </summary>
        public struct CDS
        {
            public IntPtr dwData;
            public uint cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public String lpData;
        }

        /// <summary>
        /// Reads one file as DICOM in its constructor and sorts it into a DicomState. A parse
        /// failure gives NonDICOM, a parsed dataset that lacks any required tag gives ErrDICOM, and
        /// anything else gives DICOM. In both failure states the descriptive fields are overwritten
        /// with placeholders, so callers can still format them.
        /// </summary>
        public class DicomCheck
        {
            /// <summary>
            /// Result of the constructor's check; PreUploadFile reads it to decide whether to post
            /// the file and which values to send.
            /// </summary>
            public DicomState Type;
            /// <summary>
            /// Transfer syntax UIDs as defined by the DICOM standard, named after the encodings
            /// they identify.
            /// </summary>
            public const String ImplicitVRLittleEndian
                    = "1.2.840.10008.1.2";
            public const String ExplicitVRLittleEndian
                    = "1.2.840.10008.1.2.1";
            public const String DeflatedExplicitVRLittleEndian
                    = "1.2.840.10008.1.2.1.99";
            public const String ExplicitVRBigEndianRetired
                    = "1.2.840.10008.1.2.2";

            /// <summary>
            /// The full parsed dataset, kept after construction; it stays null when the read throws
            /// before returning.
            /// </summary>
            public org.dcm4che3.data.Attributes _attrs;

            //0008,0018: SOP Instnace UID
            //0008,0020: Study Date
            //0008,0060: Modality
            //0008,1030: Study Dsecription
            //0010,0010: Patient Name
            //0010,0020: Patient ID
            //0010,0030: Birth date
            //0010,0040: Sex
            public String SOPInstanceUID;   
            /// <summary>
            /// Required. PreUploadFile sends it as stdyUidId and sets it to ETC for non-DICOM
            /// files, because SetNonDicom leaves this field as it was.
            /// </summary>
            public String StudyInstanceUID;
            public String StudyDate;
            public String Modality;
            public String StudyDesc;
            public String PatName;
            public String PatID;
            public String BirthDate;
            public String Sex;
            /// <summary>
            /// Filled from the same tag as StudyInstanceUID, and cleared to empty by SetNonDicom.
            /// </summary>
            public String UID;
            public String SOPClassUID;  //0008,0016
            public String SeriesUID;    //0020,000E

            /// <summary>
            /// Construction is the check itself: no other call is needed afterwards, and every exit
            /// path sets Type before returning.
            /// </summary>
            public DicomCheck(String path)
            {
                try
                {
                    // The path is handed to dcm4che as a Java file object; a missing or unreadable
                    // file throws here and lands in the catch as NonDICOM.
                    DicomInputStream din = new DicomInputStream(new java.io.File(path));
                    try
                    {
                        // Reads the dataset; the close in finally releases the file handle even
                        // when parsing throws, so the cached copy is not left open.
                        _attrs = din.readDataset(-1, -1);
                    }
                    finally
                    {
                        din.close();
                    }

                    // Attributes are read by tag. The strings come back as dcm4che returns
                    // them, with no trimming, and a tag missing from the dataset yields null,
                    // which the check below treats as an error.
                    SOPInstanceUID  = _attrs.getString(Tag.SOPInstanceUID);
                    StudyInstanceUID= _attrs.getString(Tag.StudyInstanceUID);
                    StudyDate       = _attrs.getString(Tag.StudyDate);
                    Modality        = _attrs.getString(Tag.Modality);
                    // The description and the patient name are taken as raw bytes and decoded as
                    // EUC-KR, which bypasses any character set declared in the dataset; the other
                    // values use dcm4che's own string decoding.
                    StudyDesc       = DecodeEucKr(_attrs.getBytes(Tag.StudyDescription));
                    PatName         = DecodeEucKr(_attrs.getBytes(Tag.PatientName));
                    PatID           = _attrs.getString(Tag.PatientID);
                    BirthDate       = _attrs.getString(Tag.PatientBirthDate);
                    Sex             = _attrs.getString(Tag.PatientSex);
                    UID             = _attrs.getString(Tag.StudyInstanceUID);
                    SOPClassUID     = _attrs.getString(Tag.SOPClassUID);
                    SeriesUID       = _attrs.getString(Tag.SeriesInstanceUID);
                }
                catch(Exception e)
                {
                    // Any exception, including an I/O error or a file that is not DICOM, gives
                    // NonDICOM; fields assigned before the throw are then overwritten by
                    // SetNonDicom.
                    Type = DicomState.NonDICOM;
                    SetNonDicom();
                    Console.WriteLine(e.Message);
                    return;
                }

                // Only these six tags are required. Patient data and the description may be
                // missing or empty without changing the state; for example, a file with no Patient
                // Name still counts as DICOM.
                if (String.IsNullOrEmpty(SOPInstanceUID)
                    || String.IsNullOrEmpty(StudyInstanceUID)
                    || String.IsNullOrEmpty(StudyDate)
                    || String.IsNullOrEmpty(Modality)
                    || String.IsNullOrEmpty(SOPClassUID)
                    || String.IsNullOrEmpty(SeriesUID)
                    )
                {
                    // ErrDICOM makes PreUploadFile return null, so the row fails at the REGIST
                    // stage and is retried on a later pass.
                    Type = DicomState.ErrDICOM;
                    SetNonDicom();
                    return;
                }
                Type = DicomState.DICOM;
            }

            /// <summary>
            /// Resets the descriptive fields to empty strings and sets SOPInstanceUID to the marker
            /// ETC; StudyInstanceUID is not touched, so callers that send it set it themselves.
            /// </summary>
            private void SetNonDicom()
            {
                SOPInstanceUID  = "ETC"  ;
                StudyDate       = "";
                StudyDesc       = "";
                Modality        = "";
                PatName         = "";
                PatID           = "";
                BirthDate       = "";
                Sex             = "";
                UID             = "";
                SOPClassUID     = "";
                SeriesUID       = "";
            }

            /// <summary>
            /// Decodes EUC-KR bytes: they are converted to UTF-8 bytes and then back to a .NET
            /// string. Null or empty input returns an empty string.
            /// </summary>
            private String DecodeEucKr(byte[] val)
            {
                if (val == null || val.Length == 0)
                {
                    return String.Empty;
                }

                // GetEncoding throws if the euc-kr code page is not available to the runtime; that
                // exception is caught by the constructor, and the file is then treated as
                // NonDICOM.
                Encoding eKorean = Encoding.GetEncoding("euc-kr");
                Encoding eUTF8 = Encoding.UTF8;
                byte[] utf8Bytes = Encoding.Convert(eKorean, eUTF8, val);
                return eUTF8.GetString(utf8Bytes);
            }

        }

        /// <summary>
        /// The numeric values are fixed, so any stored or compared numbers stay stable;
        /// strDicomState turns them into log labels.
        /// </summary>
        public enum DicomState
        {
            DICOM       = 0,
            ErrDICOM    = 1,
            NonDICOM    = 2
        }

        /// <summary>
        /// Tray states as Core sets them: Icon when an instance is built, IconUP while UploadList
        /// runs, then IconOK or IconERR depending on that pass's outcome.
        /// </summary>
        public enum TrayIconEnum
        {
            Icon        = 0,
            IconUP      = 1,
            IconOK      = 2,
            IconERR     = 3
        }

        /// <summary>
        /// A growing list of attachments handed to UpdateFile; items is public and is read directly
        /// by UpdateFileReq and UpdateFileSdbk.
        /// </summary>
        public class ApndFiles
        {
            public System.Collections.Generic.List<ApndFile> items;

            public ApndFiles()
            {
                items = new System.Collections.Generic.List<ApndFile>();
            }

            public int Count()
            {
                return this.items.Count;
            }

            /// <summary>
            /// Appends one attachment and returns the new count, for example 1 after the first call
            /// on a new list. FileTp and ImgTp go through the Cast helpers, FileNo starts empty,
            /// and UpFlag is always UPLOAD.
            /// </summary>
            public int Add(
                String fileName,
                String filePath,
                String fileType,
                String fileSize,
                String ImgType,
                String etcImgTxt,
                String filePathSvr)
            {
                ApndFile item = new ApndFile();

                item.FileNo = "";    //Server에서 부여
                item.FileNm = fileName;
                item.LocalFilePth = filePath;
                item.FileTp = FileTpEnumStr.Cast(fileType);
                item.FileSz = fileSize;
                item.ImgTp = ImgTpEnumStr.Cast(ImgType);
                item.EtcImgTxt = etcImgTxt;
                item.ServerFilePth = filePathSvr;

                item.UpFlag = "UPLOAD";

                items.Add(item);

                return Count();
            }
        }

        /// <summary>
        /// An instance field, so each Core writes through its own LogUtil; the three Save*Log
        /// wrappers differ only in the level string.
        /// </summary>
        private LogUtil logUtil = new LogUtil();
        private readonly String logger = "File Upload";

        /// <summary>
        /// Every level goes through LogUtil.SaveErrorLog, with the level passed as the third
        /// argument and this class's logger name as the second.
        /// </summary>
        public void SaveErrorLog(String msg)
        {
            logUtil.SaveErrorLog(msg, logger, "ERROR");
        }

        public void SaveDebugLog(String msg)
        {
            logUtil.SaveErrorLog(msg, logger, "DEBUG");
        }

        public void SaveInfoLog(String msg)
        {
            logUtil.SaveErrorLog(msg, logger, "INFO");
        }

        /// <summary>
        /// Backing field of the singleton; Release sets it to null, so the next GetInstance builds
        /// a new Core, and that also resets ICON.
        /// </summary>
        private static Core _self = null;

        /// <summary>
        /// RUN is true only while UploadList is inside its pass. STOP is cleared at the start of a
        /// pass and checked before each row, so setting it to true from elsewhere ends the pass
        /// once the row in progress finishes.
        /// </summary>
        public static bool RUN = false;
        public static bool STOP = true;

        public Core()
        {
            // ICON is static, so constructing any Core resets the shared tray state to Icon.
            ICON = TrayIconEnum.Icon;
        }

        /// <summary>
        /// Shared by all queue operations and by the cache-path lookups.
        /// </summary>
        private static FileUpListUtil _fulUtil = new FileUpListUtil();
        /// <summary>
        /// Replaced on every PreUploadFile call and disposed at the end of it; the static field
        /// only ever holds the latest client.
        /// </summary>
        private static Elmetro.Di.FileUpload.Api.Util.HttpUtil _httpUtil = null;
        /// <summary>
        /// Replaced on every UploadFile call and disposed in that method's finally block.
        /// </summary>
        private static Elmetro.Di.FileUpload.Api.Util.FileUpDownloader _fupdutil = null;

        /// <summary>
        /// The token cached by SetRequestHeader, RequestToken and UpdateToken; its UserId fixes
        /// which yadmId later calls may use.
        /// </summary>
        private static AuthToken _publicToken = null;
        /// <summary>
        /// Created by LoadConfig from the server settings; SetRequestHeader depends on it, so
        /// LoadConfig must have succeeded first.
        /// </summary>
        private static TokenService _tokenService = null;

        /// <summary>
        /// Inputs for the per-request MAC header in UploadFile and PreUploadFile; they are read as
        /// they stand at call time and are never assigned in this class.
        /// </summary>
        public static String Token_Key               = String.Empty;
        public static String Token_UserId            = String.Empty;
        public static String Token_ToKenId           = String.Empty;
        public static String Token_Verifier          = String.Empty;
        public static String Token_MacAlgorithm      = String.Empty;

        /// <summary>
        /// Filled by LoadConfig. Each key can only move a setting away from its default, so a flag
        /// that one call switches stays switched in all later calls.
        /// </summary>
        public static String cfgApplicationId  = String.Empty;
        public static String cfgSvrType        = String.Empty;
        public static bool   cfgSvrUseToken    = false;
        public static bool   cfgSvrSecure      = false;
        /// <summary>
        /// URL scheme for every server call; LoadConfig sets it to https when Server.Secure is Y.
        /// </summary>
        public static String cfgHttpHeader     = "http";
        public static String cfgSvrIPAddress   = String.Empty;
        public static String cfgSvrPort        = String.Empty;
        public static String cfgSvrFile        = String.Empty;
        /// <summary>
        /// Milliseconds that DelFile sleeps before deleting the cached file, and again before
        /// deleting its folder.
        /// </summary>
        public static int    cfgDelay          = 200;
        /// <summary>
        /// UploadList skips any row whose TRY_CNT has reached this number.
        /// </summary>
        public static int    cfgRetry          = 5;
        /// <summary>
        /// When true, UploadList stops after the first row it attempts, whether or not that row
        /// succeeded.
        /// </summary>
        public static bool   cfgOneByOne       = false;
        /// <summary>
        /// LoadConfig reads Agent.Check, Local.Db.Update and the Test.Error.* keys only when this
        /// is true; otherwise those settings keep their defaults.
        /// </summary>
        public static bool   cfgMngMode        = false;

        /// <summary>
        /// With cfgAgentChk false, AgentCheck always returns false. With cfgLclDbUpdt false, the
        /// upload path makes no queue writes at all, so rows are never marked, counted or removed.
        /// </summary>
        public static bool   cfgAgentChk       = true;
        public static bool   cfgLclDbUpdt      = true;

        /// <summary>
        /// Each flag forces a failure after the COPY, REGIST or TRANS step has run. The step's own
        /// side effects, such as the copy or the pre-upload post, still happen.
        /// </summary>
        public static bool   cfgTstErrCOPY     = false;
        public static bool   cfgTstErrREGIST   = false;
        public static bool   cfgTstErrTRANS    = false;

        public static TrayIconEnum ICON;

        /// <summary>
        /// Maps the state to a log label; a value outside the enum returns an empty string.
        /// </summary>
        public static String strDicomState(DicomState value)
        {
            String retStr = "";
            switch (value)
            {
                case DicomState.DICOM:
                    retStr = "DICOM"; break;
                case DicomState.ErrDICOM:
                    retStr = "DICOM 오류"; break;
                case DicomState.NonDICOM:
                    retStr = "NONDICOM"; break;
            }
            return retStr;
        }

        #region singleton

        /// <summary>
        /// Builds the instance on the first call and returns that same instance until Release is
        /// called.
        /// </summary>
        public static Core GetInstance()
        {
            if (_self == null)
            {
                _self = new Core();
            }
            return _self;
        }

        public void Release()
        {
            _self = null;
        }

        #endregion singleton




        /// <summary>
        /// Queue access. Each wrapper delegates to the shared FileUpListUtil and returns its result
        /// unchanged. UploadList and UploadRow read CRD_NO, YKIHO, REQ_CD, REQ_NO, FILE_CD, IMG_CD,
        /// FILE_NM, FILE_PTH, FILE_SZ, ETC_IMG_TXT and TRY_CNT from this table.
        /// </summary>
        public System.Data.DataTable GetFileUpList()
        {
            return Core._fulUtil.SelectAllRowsUseDataTable();
        }

        /// <summary>
        /// UploadList calls this with the failed stage name as statCd and ERR as statTy.
        /// </summary>
        public bool UpdateFileUpState(String crdNo, String statCd, String statTy)
        {
            return Core._fulUtil.UpdateFileUploadState(crdNo, statCd, statTy);
        }

        /// <summary>
        /// The count is passed as text; UploadList sends the previous count plus one.
        /// </summary>
        public bool UpdateFileUpRetry(String crdNo, String tryCnt)
        {
            return Core._fulUtil.UpdateFileUploadRetry(crdNo, tryCnt);
        }

        /// <summary>
        /// Records the cache path once CopyFile has succeeded.
        /// </summary>
        public bool UpdateFileUpCash(String crdNo, String fileCash)
        {
            return Core._fulUtil.UpdateFileUploadCash(crdNo, fileCash);
        }

        /// <summary>
        /// Records the server path returned by UploadFile.
        /// </summary>
        public bool UpdateFileUpSvr(String crdNo, String fileSvr)
        {
            return Core._fulUtil.UpdateFileUploadSvr(crdNo, fileSvr);
        }

        /// <summary>
        /// Removes the row after a complete upload, so later passes no longer pick it up.
        /// </summary>
        public bool DeleteFileUpList(String crdNo)
        {
            return Core._fulUtil.DeleteFileUploadList(crdNo);
        }
        
        #region Network - Common
        /// <summary>
        /// Returns an empty string on success, or an error text at the first failure, after which
        /// no further keys are read; settings applied before the failure stay in force. The
        /// uploader's own keys come from this program's config, and the server keys come from the
        /// config of hiraiea.exe in the startup folder.
        /// </summary>
        public static String LoadConfig()
        {
            // Default text. It is also the result when Server.Type is empty, and in that case the
            // server keys and the token service are skipped.
            String retval = "Agent 설정값을 읽어올 수 없습니다.";
            String retstr = String.Empty;

            System.Console.WriteLine("");
            System.Console.WriteLine("");
            System.Console.WriteLine("========== LoadConfig ==========");
            
            //Managing.Mode
            try
            {
                // A missing key returns null from AppSettings, which passes the != Empty test, and
                // val.ToString() then throws into the catch. So every key read this way must be
                // present, bar the optional Test.Error.* switches, which test for null as well.
                String val = System.Configuration.ConfigurationManager.AppSettings["Managing.Mode"];
                if (val != String.Empty)
                {
                    // Only an exact Y switches the flag; y, Yes or any other text leaves it false.
                    if (val.ToString() == "Y")
                    {
                        cfgMngMode = true;
                    }
                }
                System.Console.WriteLine("Managing.Mode = " + cfgMngMode.ToString());
            }
            catch (Exception e)
            {
                retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Managing.Mode", e.Message.ToString());
                return retval;
            }

            //request.dll 과 같은 클라이언트에서 실행할때는 managing mode = Y 이면 로직을 우회하도록
            if (cfgMngMode)
            {
                //Agent.Check
                //이슈 확인 차원에서 Agent 체크 우회 Config 추가
                try
                {
                    // Only an exact N turns the agent check off; any other value leaves it on.
                    String val = System.Configuration.ConfigurationManager.AppSettings["Agent.Check"];
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "N")
                        {
                            cfgAgentChk = false;
                        }
                    }
                    System.Console.WriteLine("Agent.Check = " + cfgAgentChk.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Agent.Check", e.Message.ToString());
                    return retval;
                }
                //Local.Db.Update
                //이슈 확인 차원에서 로컬 DB Update 우회 Config 추가
                try
                {
                    String val = System.Configuration.ConfigurationManager.AppSettings["Local.Db.Update"];
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "N")
                        {
                            cfgLclDbUpdt = false;
                        }
                    }
                    System.Console.WriteLine("Local.Db.Update = " + cfgLclDbUpdt.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Local.Db.Update", e.Message.ToString());
                    return retval;
                }

                //Test.Error.Copy
                try
                {
                    String val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Copy"];
                    if (!String.IsNullOrEmpty(val))
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgTstErrCOPY = true;
                        }
                    }
                    System.Console.WriteLine("Test.Error.Copy = " + cfgTstErrCOPY.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Test.Error.Copy", e.Message.ToString());
                    return retval;
                }
                //Test.Error.Regist
                try
                {
                    String val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Regist"];
                    if (!String.IsNullOrEmpty(val))
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgTstErrREGIST = true;
                        }
                    }
                    System.Console.WriteLine("Test.Error.Regist = " + cfgTstErrREGIST.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Test.Error.Regist", e.Message.ToString());
                    return retval;
                }
                //Test.Error.Trans
                try
                {
                    String val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Trans"];
                    if (!String.IsNullOrEmpty(val))
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgTstErrTRANS = true;
                        }
                    }
                    System.Console.WriteLine("Test.Error.Trans = " + cfgTstErrTRANS.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Test.Error.Trans", e.Message.ToString());
                    return retval;
                }
            }
            //Thread.Sleep.Delay
            try
            {
                String val = System.Configuration.ConfigurationManager.AppSettings["Thread.Sleep.Delay"];
                if (val != String.Empty)
                {
                    // Convert.ToInt32 throws on text such as 200ms, which makes the load return an
                    // error naming this key; an empty value keeps the default of 200.
                    cfgDelay = Convert.ToInt32(val.ToString());
                }
                System.Console.WriteLine("Thread.Sleep.Delay = " + cfgDelay.ToString());
            }
            catch (Exception e)
            {
                retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Thread.Sleep.Delay", e.Message.ToString());
                return retval;
            }
            //Retry.Count
            try
            {
                String val = System.Configuration.ConfigurationManager.AppSettings["Retry.Count"];
                if (val != String.Empty)
                {
                    // Parsed the same way as the delay; for example, 3 means a row can fail three
                    // times before UploadList starts skipping it.
                    cfgRetry = Convert.ToInt32(val.ToString());
                }
                System.Console.WriteLine("Retry.Count = " + cfgRetry.ToString());
            }
            catch (Exception e)
            {
                retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Retry.Count", e.Message.ToString());
                return retval;
            }
            //Upload.Mode.OneByOne
            try
            {
                String val = System.Configuration.ConfigurationManager.AppSettings["Upload.Mode.OneByOne"];
                if (val != String.Empty)
                {
                    if (val.ToString() == "Y")
                    {
                        cfgOneByOne = true;
                    }
                }
                System.Console.WriteLine("Upload.Mode.OneByOne = " + cfgOneByOne.ToString());
            }
            catch (Exception e)
            {
                retval = String.Format("업로더 설정 읽기 오류: {0} | {1}", "Upload.Mode.OneByOne", e.Message.ToString());
                return retval;
            }

            // OpenExeConfiguration is given the agent's executable path and loads the config file
            // that belongs to it, so the settings below come from that file and not from this
            // program's.
            System.Configuration.Configuration cfg = null;
            try
            {
                String currentPath = string.Format("{0}\\{1}", System.Windows.Forms.Application.StartupPath, "hiraiea.exe");
                cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(currentPath);
            }
            catch (Exception e)
            {
                retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "설정파일을 찾을 수 없음", e.Message.ToString());
                return retval;
            }

            //Primary Server Type
            try
            {
                // Settings[key] returns null for a missing key, so .Value throws and the load
                // stops with this key's name in the message.
                String val = cfg.AppSettings.Settings["Server.Type"].Value;
                if (val != String.Empty)
                {
                    cfgSvrType = val.ToString();
                }
                System.Console.WriteLine("Server.Type = " + cfgSvrType);
            }
            catch (Exception e)
            {
                retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server.Type", e.Message.ToString());
                return retval;
            }

            // An empty Server.Type gives a non-empty result even though nothing threw, so callers
            // see it as a failure.
            if (cfgSvrType == String.Empty)
            {
                retstr = retval;
            }
            else
            {
                //Secure Yn
                try
                {
                    String val = cfg.AppSettings.Settings["Server.Secure"].Value;
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgSvrSecure = true;
                        }
                    }
                    System.Console.WriteLine("Server.Secure = " + cfgSvrSecure.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server.Secure", e.Message.ToString());
                    return retval;
                }
                //HTTP/HTTPS
                if (cfgSvrSecure)
                {
                    // This scheme is used in every URL built later, including the token service
                    // below and the pre/upload and upload endpoints.
                    cfgHttpHeader = "https";
                }

                //UseToken
                try
                {
                    String val = cfg.AppSettings.Settings["Server.UseToken"].Value;
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgSvrUseToken = true;
                        }
                    }
                    System.Console.WriteLine("Server.UseToken = " + cfgSvrUseToken.ToString());
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server.UseToken", e.Message.ToString());
                    return retval;
                }

                //ApplicationId
                try
                {
                    String val = cfg.AppSettings.Settings["Server.ApplicationId"].Value;
                    if (val != String.Empty)
                    {
                        cfgApplicationId = val.ToString();
                    }
                    System.Console.WriteLine("Server.ApplicationId = " + cfgApplicationId);
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server.ApplicationId", e.Message.ToString());
                    return retval;
                }

                //IPAddress
                try
                {
                    // The address and port keys depend on the server type; for example, type Sub
                    // reads Server.Sub.IPAddress and Server.Sub.Port.
                    String val = cfg.AppSettings.Settings[string.Format("Server.{0}.IPAddress", cfgSvrType)].Value;
                    if (val != String.Empty)
                    {
                        cfgSvrIPAddress = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.IPAddress = {1}", cfgSvrType, cfgSvrIPAddress));
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server..IPAddress", e.Message.ToString());
                    return retval;
                }
                //Port
                try
                {
                    String val = cfg.AppSettings.Settings[string.Format("Server.{0}.Port", cfgSvrType)].Value;
                    if (val != String.Empty)
                    {
                        cfgSvrPort = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.Port = {1}", cfgSvrType, cfgSvrPort));
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server..Port", e.Message.ToString());
                    return retval;
                }
                
                //File.Local, File.Sub, File.Brk - Common
                try
                {
                    String val = "";

                    // Only type Brk has its own file key. For every other type the format string
                    // has no placeholder, so the shared Server.File key is read.
                    if (cfgSvrType.Equals("Brk"))
                        val = cfg.AppSettings.Settings[string.Format("Server.{0}.File", cfgSvrType)].Value;
                    else
                        val = cfg.AppSettings.Settings[string.Format("Server.File", cfgSvrType)].Value;
                    
                    if (val != String.Empty)
                    {
                        cfgSvrFile = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.File = {1}", cfgSvrType, cfgSvrFile));
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "Server..File", e.Message.ToString());
                    return retval;
                }    

                //TokenService
                try
                {
                    _tokenService = new Elmetro.Token.Service.TokenService(string.Format("{0}://{1}:{2}/{3}/{4}", cfgHttpHeader, cfgSvrIPAddress, cfgSvrPort, cfgSvrFile, "auth"));
                }
                catch (Exception e)
                {
                    retval = String.Format("Agent 설정 읽기 오류: {0} | {1}", "TokenService", e.Message.ToString());
                    return retval;
                }
            }

            System.Console.WriteLine("");
            System.Console.WriteLine("");

            return retstr;
        }

        /// <summary>
        /// 구버전, 항시 삭제의 대상
        /// </summary>
        /// <returns></returns>
        public static String LoadConfig__OLD()
        {
            String retval = "Agent 설정값을 읽어올 수 없습니다.";
            String retstr = String.Empty;

            System.Console.WriteLine("");
            System.Console.WriteLine("");
            System.Console.WriteLine("========== LoadConfig ==========");
            
            //Managing.Mode
            String val = System.Configuration.ConfigurationManager.AppSettings["Managing.Mode"];
            if (val != String.Empty)
            {
                if (val.ToString() == "Y")
                {
                    cfgMngMode = true;
                }
            }
            System.Console.WriteLine("Managing.Mode = " + cfgMngMode.ToString());

            //request.dll 과 같은 클라이언트에서 실행할때는 managing mode = Y 이면 로직을 우회하도록
            if (cfgMngMode)
            {
                //Agent.Check
                //이슈 확인 차원에서 Agent 체크 우회 Config 추가
                val = System.Configuration.ConfigurationManager.AppSettings["Agent.Check"];
                if (val != String.Empty)
                {
                    if (val.ToString() == "N")
                    {
                        cfgAgentChk = false;
                    }
                }
                System.Console.WriteLine("Agent.Check = " + cfgAgentChk.ToString());
                //Local.Db.Update
                //이슈 확인 차원에서 로컬 DB Update 우회 Config 추가
                val = System.Configuration.ConfigurationManager.AppSettings["Local.Db.Update"];
                if (val != String.Empty)
                {
                    if (val.ToString() == "N")
                    {
                        cfgLclDbUpdt = false;
                    }
                }
                System.Console.WriteLine("Local.Db.Update = " + cfgLclDbUpdt.ToString());
                //Test.Error.Copy
                val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Copy"];
                if (!String.IsNullOrEmpty(val))
                {
                    if (val.ToString() == "Y")
                    {
                        cfgTstErrCOPY = true;
                    }
                }
                System.Console.WriteLine("Test.Error.Copy = " + cfgTstErrCOPY.ToString());
                //Test.Error.Regist
                val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Regist"];
                if (!String.IsNullOrEmpty(val))
                {
                    if (val.ToString() == "Y")
                    {
                        cfgTstErrREGIST = true;
                    }
                }
                System.Console.WriteLine("Test.Error.Regist = " + cfgTstErrREGIST.ToString());
                //Test.Error.Trans
                val = System.Configuration.ConfigurationManager.AppSettings["Test.Error.Trans"];
                if (!String.IsNullOrEmpty(val))
                {
                    if (val.ToString() == "Y")
                    {
                        cfgTstErrTRANS = true;
                    }
                }
                System.Console.WriteLine("Test.Error.Trans = " + cfgTstErrTRANS.ToString());
            }
            //Thread.Sleep.Delay
            val = System.Configuration.ConfigurationManager.AppSettings["Thread.Sleep.Delay"];
            if (val != String.Empty)
            {
                cfgDelay = Convert.ToInt32(val.ToString());
            }
            System.Console.WriteLine("Thread.Sleep.Delay = " + cfgDelay.ToString());
            //Retry.Count
            val = System.Configuration.ConfigurationManager.AppSettings["Retry.Count"];
            if (val != String.Empty)
            {
                cfgRetry = Convert.ToInt32(val.ToString());
            }
            System.Console.WriteLine("Retry.Count = " + cfgRetry.ToString());
            //Upload.Mode.OneByOne
            val = System.Configuration.ConfigurationManager.AppSettings["Upload.Mode.OneByOne"];
            if (val != String.Empty)
            {
                if (val.ToString() == "Y")
                {
                    cfgOneByOne = true;
                }
            }
            System.Console.WriteLine("Upload.Mode.OneByOne = " + cfgOneByOne.ToString());

            try
            {
                String currentPath = string.Format("{0}\\{1}", System.Windows.Forms.Application.StartupPath, "hiraiea.exe");
                Configuration cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(currentPath);

                //Primary Server Type
                val = cfg.AppSettings.Settings["Server.Type"].Value;
                if (val != String.Empty)
                {
                    cfgSvrType = val.ToString();
                }
                System.Console.WriteLine("Server.Type = " + cfgSvrType);

                if (cfgSvrType == String.Empty)
                {
                    retstr = retval;
                }
                else
                {
                    //Secure Yn
                    val = cfg.AppSettings.Settings["Server.Secure"].Value;
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgSvrSecure = true;
                        }
                    }
                    System.Console.WriteLine("Server.Secure = " + cfgSvrSecure.ToString());
                    //HTTP/HTTPS
                    if (cfgSvrSecure)
                    {
                        cfgHttpHeader = "https";
                    }

                    //UseToken
                    val = cfg.AppSettings.Settings["Server.UseToken"].Value;
                    if (val != String.Empty)
                    {
                        if (val.ToString() == "Y")
                        {
                            cfgSvrUseToken = true;
                        }
                    }
                    System.Console.WriteLine("Server.UseToken = " + cfgSvrUseToken.ToString());

                    //ApplicationId
                    val = cfg.AppSettings.Settings["Server.ApplicationId"].Value;
                    if (val != String.Empty)
                    {
                        cfgApplicationId = val.ToString();
                    }
                    System.Console.WriteLine("Server.ApplicationId = " + cfgApplicationId);
                    //IPAddress
                    val = cfg.AppSettings.Settings[string.Format("Server.{0}.IPAddress", cfgSvrType)].Value;
                    if (val != String.Empty)
                    {
                        cfgSvrIPAddress = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.IPAddress = {1}", cfgSvrType, cfgSvrIPAddress));
                    //Port
                    val = cfg.AppSettings.Settings[string.Format("Server.{0}.Port", cfgSvrType)].Value;
                    if (val != String.Empty)
                    {
                        cfgSvrPort = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.Port = {1}", cfgSvrType, cfgSvrPort));
                    //File.Local, File.Sub, File.Brk - Common
                    if (cfgSvrType.Equals("Brk"))
                        val = cfg.AppSettings.Settings[string.Format("Server.{0}.File", cfgSvrType)].Value;
                    else
                        val = cfg.AppSettings.Settings[string.Format("Server.File", cfgSvrType)].Value;
                    if (val != String.Empty)
                    {
                        cfgSvrFile = val.ToString();
                    }
                    System.Console.WriteLine(string.Format("Server.{0}.File = {1}", cfgSvrType, cfgSvrFile));

                    //TokenService
                    _tokenService = new Elmetro.Token.Service.TokenService(string.Format("{0}://{1}:{2}/{3}/{4}", cfgHttpHeader, cfgSvrIPAddress, cfgSvrPort, cfgSvrFile, "auth"));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // The failure detail goes only to the console; the caller gets the generic text.
                retstr = retval;
            }

            System.Console.WriteLine("");
            System.Console.WriteLine("");

            return retstr;
        }

        /// <summary>
        /// Makes sure a usable token exists for yadmId and puts a request header built from it onto
        /// httpUtil, returning empty on success or an error text. A null token, or one past its
        /// expiry, triggers RequestToken; one within 100000 of expiry triggers UpdateToken. For
        /// example, with ExpiredDate 5000000 a timestamp of 4950000 refreshes the token, while
        /// 4800000 uses it as is.
        /// </summary>
        private String SetRequestHeader(
            Elmetro.Di.FileUpload.Api.Util.HttpUtil httpUtil,  //GET or POST HttpUtil
            String yadmId,                                  //사용자 아이디 (인증서 OID 의 사업자등록번호)
            String applicationId,                           //프로그램 식별자 (AppName-Version)
            String signedData                               //서명한 yadmId
            )
        {
            String retval = String.Empty;

            // Once a token exists, only its own user may use it; a different yadmId is refused
            // instead of replacing the token.
            if (_publicToken != null && _publicToken.UserId != yadmId)
            {
                retval = String.Format("SetRequestHeader: {0}", "yadmId 가 서로 다릅니다. 이전 값과 동일한 값을 전송해주시기 바랍니다.");
                return retval;
            }

            // Both values are parsed with Convert.ToInt64, so they must be numeric text, and the
            // comparison is numeric rather than by string order.
            if (_publicToken == null || Convert.ToInt64(_publicToken.ExpiredDate) < Convert.ToInt64(_tokenService.GetTimeStamp()))
            {
                //토큰을 최초 또는 재생성 할 때
                retval = RequestToken(yadmId, applicationId, signedData);
                if (retval != String.Empty)
                {
                    return retval;
                }
            }
            else if (_publicToken != null && Convert.ToInt64(_publicToken.ExpiredDate) - 100000 < Convert.ToInt64(_tokenService.GetTimeStamp()))
            {
                // A failed refresh returns its error but keeps the old token, which has not yet
                // expired.
                retval = UpdateToken();
                if (retval != String.Empty)
                {
                    return retval;
                }
            }

            retval = String.Empty;
            try
            {
                // The header is built from whatever token the steps above left in _publicToken.
                var requestHeader = _tokenService.GetRequestHeader(_publicToken);
                if (requestHeader.Success)
                {
                    httpUtil.TokenHeader = requestHeader;
                    return retval;
                }
                else
                {
                    retval = String.Format("SetRequestHeader: {0}", "토큰서비스 오류!");
                    return retval;
                }
            }
            catch (Exception e)
            {
                retval = String.Format("SetRequestHeader: {0}", e.Message);
                return retval;
            }
        }
        
        /// <summary>
        /// Asks the token service for a new token. On any kind of failure the cache is cleared, so
        /// the next SetRequestHeader requests a token again instead of reusing an old one.
        /// </summary>
        private String RequestToken(
            String yadmId,          //사용자 아이디 (인증서 OID 의 사업자등록번호)
            String applicationId,   //프로그램 식별자 (AppName-Version)
            String signedData       //ES256으로 서명한 결과 값을 BASE64URL 인코딩한 값. (내용 : yadmId)
            )
        {
            String retval = String.Empty;

            try
            {
                var authToken = _tokenService.RequestToken(applicationId, yadmId, signedData);
                if (authToken.Success)
                {
                    _publicToken = authToken;
                    return retval;
                }
                else
                {
                    _publicToken = null;
                    retval = String.Format("RequestToken: {0}", authToken.ErrorMessage);
                    return retval;
                }
            }
            catch (Exception e)
            {
                _publicToken = null;
                retval = String.Format("RequestToken: {0}", e.Message);
                return retval;
            }
        }

        /// <summary>
        /// Refreshes the cached token. A null reply and an unsuccessful reply are reported with
        /// different texts, and neither clears the cache.
        /// </summary>
        private string UpdateToken()
        {
            String retval = String.Empty;

            try
            {
                // 토큰 갱신
                var authToken = _tokenService.UpdateToken(_publicToken);
                if (authToken != null)
                {
                    if (authToken.Success)
                    {
                        _publicToken = authToken;
                        return retval;
                    }
                    else
                    {
                        retval = String.Format("UpdateToken: {0}", authToken.ErrorMessage);
                        return retval;
                    }
                }
                else
                {
                    retval = String.Format("UpdateToken: {0}", "토큰 생성에러");
                    return retval;
                }
            }
            catch (Exception e)
            {
                retval = String.Format("UpdateToken: {0}", e.Message);
                return retval;
            }
        }
        #endregion Network - Common

        #region Network - Server/Local Server




        /// <summary>
        /// Compares reqCd with FileUpMode.REQ.ToString() and SDBK.ToString() to choose the request
        /// update or the opinion update. Any other code updates nothing and returns false, which
        /// UploadRow reports as an UPDATE failure.
        /// </summary>
        public Boolean UpdateFile(
            String ykiho,
            String rlyNo,
            String reqCd,   //01:진료의뢰, 02:소견서
            ApndFiles afs)
        {
            Boolean retval = false;

            if (reqCd == Elmetro.Di.FileUpload.Api.Util.FileUpListUtil.FileUpMode.REQ.ToString())
            {
                retval = UpdateFileReq(ykiho, rlyNo, afs);
            }
            else if (reqCd == Elmetro.Di.FileUpload.Api.Util.FileUpListUtil.FileUpMode.SDBK.ToString())
            {
                retval = UpdateFileSdbk(ykiho, rlyNo, afs);
            }

            return retval;
        }

        /// <summary>
        /// Fetches the request record, appends the attachments and writes the record back; it
        /// returns true only when UpdReq succeeds. If the lookup fails, it returns false before
        /// anything is sent.
        /// </summary>
        public Boolean UpdateFileReq(
            String ykiho,
            String rlyNo,
            ApndFiles afs)
        {
            Boolean retVal = false;

            ServiceLibrary lib = new ServiceLibrary();

            // 서비스를 이용하여 신청서의 기본정보 구하기
            Req req = null;
            RespReq resp = null;
            try
            {
                // The lookup runs on every call, so the record that is written back is the
                // server's current one with these attachments added through AddApndFile.
                resp = lib.SrchReqMngrId(ykiho, rlyNo);
                if (resp.Success)
                {
                    req = resp.Req;
                }
                else
                {
                    Console.WriteLine(resp.ErrMsg);
                    return retVal;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return retVal;
            }

            //서식버전데이터의 공백처리   091/null 이어도 "N" 인 경우가 있음
            if (req.FomVer != null && req.FomVer.ToString() != "091")
            {
                // Example: FomVer 091 is kept, any other non-null value such as 090 is sent as
                // null, and null stays null.
                req.FomVer = null;
            }

            //첨부파일 처리
            if (afs != null && afs.Count() > 0)
            {
                // Each item is copied field by field into a new ApndFile, with null strings
                // replaced by empty ones.
                foreach (ApndFile item in afs.items)
                {
                    ApndFile apndFile = new ApndFile();

                    // 1. 구분번호
                    apndFile.FileNo = (item.FileNo != null) ? item.FileNo.ToString() : "";
                    // 2. 첨부파일이름
                    apndFile.FileNm = (item.FileNm != null) ? item.FileNm.ToString() : "";
                    // 3. 첨부파일구분
                    apndFile.FileTp = item.FileTp;
                    // 4. 이미지구분
                    apndFile.ImgTp = item.ImgTp;
                    // 5. (로컬)첨부파일경로
                    apndFile.LocalFilePth = (item.LocalFilePth != null ? item.LocalFilePth.ToString() : "");
                    // 6. 첨부파일 크기
                    apndFile.FileSz = (item.FileSz != null ? item.FileSz.ToString() : "");
                    // 7. 그밖이미지구분내용
                    apndFile.EtcImgTxt = (item.EtcImgTxt != null ? item.EtcImgTxt.ToString() : "");
                    // 8. 서버첨부파일경로
                    apndFile.ServerFilePth = (item.ServerFilePth != null ? item.ServerFilePth.ToString() : "");
                    // 9. 업업로드일자/시간
                    apndFile.UpFlag = (item.UpFlag != null ? item.UpFlag.ToString() : "");

                    //전송구조체 배열에 요소 추가
                    req.AddApndFile(apndFile);
                }
            }

            RespReqSdbkSnd resptmp = null;

            try
            {
                // On success, UpdReq's reply supplies the patient name and record number for the
                // log line.
                resptmp = lib.UpdReq(ykiho, req);
                if (resptmp.Success == true)
                {
                    String strtmp = "수정성공 - " + resptmp.ReqSdbkSnd.PatNm + "[" + resptmp.ReqSdbkSnd.ReqSdbkNo + "]";

                    Console.WriteLine(strtmp);
                    SaveDebugLog(strtmp);

                    retVal = true;
                }
                else
                {
                    Console.WriteLine(resptmp.ErrMsg);
                    SaveErrorLog(resptmp.ErrMsg);

                    return retVal;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);

                return retVal;
            }
            finally
            {
                lib = null;
            }

            return retVal;
        }


        /// <summary>
        /// Same flow as UpdateFileReq, but for an opinion record: SrchSdbkMngrId fetches it, the
        /// attachments are copied with nulls turned into empty strings, and UpdSdbk writes it back.
        /// </summary>
        public Boolean UpdateFileSdbk(
            String ykiho,
            String rlyNo,
            ApndFiles afs)
        {
            Boolean retVal = false;

            ServiceLibrary lib = new ServiceLibrary();

            // 서비스를 이용하여 신청서의 기본정보 구하기
            Sdbk sdbk = null;
            RespSdbk resp = null;
            try
            {
                resp = lib.SrchSdbkMngrId(ykiho, rlyNo);
                if (resp.Success)
                {
                    sdbk = resp.Sdbk;
                }
                else
                {
                    Console.WriteLine(resp.ErrMsg);
                    return retVal;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return retVal;
            }

            //서식버전데이터의 공백처리   091/null 이어도 "N" 인 경우가 있음
            if (sdbk.FomVer != null && sdbk.FomVer.ToString() != "091")
            {
                // Same FomVer rule as the request path: only 091 is kept.
                sdbk.FomVer = null;
            }

            //첨부파일 처리
            if (afs != null && afs.Count() > 0)
            {
                foreach (ApndFile item in afs.items)
                {
                    ApndFile apndFile = new ApndFile();

                    // 1. 구분번호
                    apndFile.FileNo = (item.FileNo != null) ? item.FileNo.ToString() : "";
                    // 2. 첨부파일이름
                    apndFile.FileNm = (item.FileNm != null) ? item.FileNm.ToString() : "";
                    // 3. 첨부파일구분
                    apndFile.FileTp = item.FileTp;
                    // 4. 이미지구분
                    apndFile.ImgTp = item.ImgTp;
                    // 5. (로컬)첨부파일경로
                    apndFile.LocalFilePth = (item.LocalFilePth != null ? item.LocalFilePth.ToString() : "");
                    // 6. 첨부파일 크기
                    apndFile.FileSz = (item.FileSz != null ? item.FileSz.ToString() : "");
                    // 7. 그밖이미지구분내용
                    apndFile.EtcImgTxt = (item.EtcImgTxt != null ? item.EtcImgTxt.ToString() : "");
                    // 8. 서버첨부파일경로
                    apndFile.ServerFilePth = (item.ServerFilePth != null ? item.ServerFilePth.ToString() : "");
                    // 9. 업업로드일자/시간
                    apndFile.UpFlag = (item.UpFlag != null ? item.UpFlag.ToString() : "");

                    //전송구조체 배열에 요소 추가
                    sdbk.AddApndFile(apndFile);
                }
            }

            RespReqSdbkSnd resptmp = null;

            try
            {
                // Success and failure are logged the same way as in UpdateFileReq.
                resptmp = lib.UpdSdbk(ykiho, sdbk);
                if (resptmp.Success == true)
                {
                    String strtmp = "수정성공 - " + resptmp.ReqSdbkSnd.PatNm + "[" + resptmp.ReqSdbkSnd.ReqSdbkNo + "]";

                    Console.WriteLine(strtmp);
                    SaveDebugLog(strtmp);

                    retVal = true;
                }
                else
                {
                    Console.WriteLine(resptmp.ErrMsg);
                    SaveErrorLog(resptmp.ErrMsg);

                    return retVal;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);

                return retVal;
            }
            finally
            {
                lib = null;
            }

            return retVal;
        }



        /// <summary>
        /// Sends the cached file to the upload endpoint and returns the server path from the reply,
        /// or an empty string on any failure; UploadRow treats an empty result as a TRANS failure.
        /// </summary>
        public String UploadFile(
            String ykiho,
            String reqNo,
            String fileCd,
            String fileName,
            String filePath,
            String fileSize,
            String signedData    //ES256으로 서명한 결과 값을 BASE64URL 인코딩한 값. (내용 : fileCash)
            )
        {
            String retval = String.Empty;

            // A new uploader is created for each call and disposed in the finally block below.
            _fupdutil = new Elmetro.Di.FileUpload.Api.Util.FileUpDownloader();

            _fupdutil.SecurityType = HSecurityTypeEnum.NonTLS;
            // The URL is built from the static settings at call time, so LoadConfig must already
            // have run.
            _fupdutil.Url = string.Format("{0}://{1}:{2}/{3}/{4}", cfgHttpHeader, cfgSvrIPAddress, cfgSvrPort, cfgSvrFile, "upload");
            Console.WriteLine(_fupdutil.Url.ToString());

            Elmetro.Di.FileUpload.Api.Model.File.HFileInfo fileInfo = new Elmetro.Di.FileUpload.Api.Model.File.HFileInfo();
            fileInfo.ReferralType2 = HReqSdbkTpEnum2.Request;
            fileInfo.FileName = fileName;                   // 거수파일명(IEA)
            fileInfo.RequestSendBackNumber = reqNo;         // 거수번호
            fileInfo.FileType2 = HFileTpEnum2.ImageResultFile;
            fileInfo.FilePath = filePath;
            fileInfo.Size = fileSize;
            // The first eight characters of reqNo become the organization number; for example,
            // 12345678901 gives 12345678. A reqNo shorter than eight characters throws here,
            // outside any try, and the exception reaches UploadRow's catch.
            fileInfo.OrganizationNumber = reqNo.Substring(0, 8);

            if (cfgSvrUseToken)
            {
                try
                {
                    // The MAC covers the token id, the verifier and the timestamp, joined in that
                    // order, and is keyed by Token_Key under Token_MacAlgorithm.
                    var timeStamp = TokenService.__GetTimeStamp();
                    var origin = string.Format("{0}{1}{2}", Token_ToKenId, Token_Verifier, timeStamp);
                    var key = TokenService.__StringToByte(Token_Key);
                    var mac = TokenService.__MacAlgorithmValue(origin, key, Token_MacAlgorithm);

                    using (Elmetro.Token.Model.RequestHeader headerParam = new Elmetro.Token.Model.RequestHeader())
                    {
                        headerParam.UserId = Token_UserId;
                        headerParam.AuthenticationTokenIdentifier = Token_ToKenId;
                        headerParam.AuthenticationTokenVerifier = Token_Verifier;
                        headerParam.AuthenticationTimestamp = timeStamp;
                        headerParam.AuthenticationMac = mac;
                        headerParam.Success = true;

                        // set header
                        _fupdutil.TokenHeader = headerParam;
                    }
                }
                catch (Exception e)
                {
                    // If the header cannot be built, the method returns the empty string, so the
                    // row fails at TRANS without an upload being attempted.
                    Console.WriteLine(e.Message);
                    SaveErrorLog(e.Message);
                    return retval;
                }
            }

            

            try 
            {
                var data = _fupdutil.Upload<Response<Elmetro.Di.FileUpload.Api.Model.File.HFileInfo>>(fileInfo);
                // Only SUCCESS yields a path; any other result leaves the empty string.
                if (data.Result == HResultEnum.SUCCESS)
                {

                    // Only the first returned file info is used. If the list is empty this is
                    // null, the next line throws into the catch, and the result is the empty
                    // string.
                    Elmetro.Di.FileUpload.Api.Model.File.HFileInfo fileInfo2 = data.Data.FirstOrDefault();

                    retval = fileInfo2.FilePath;

                    Console.WriteLine("UPLOAD: " + fileInfo2.FilePath);
                    SaveDebugLog("UPLOAD: " + fileInfo2.FilePath);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);
            }
            finally
            {
                _fupdutil.Dispose();
            }

            return retval;
        }


        /// <summary>
        /// DICOM 정보를 조회하여서 넘긴다, ERROR 나면 NULL을 리턴한다
        /// </summary>
        /// <param name="ykiho"></param>
        /// <param name="reqCd"></param>
        /// <param name="reqNo"></param>
        /// <param name="imgCd"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="fileCash"></param>
        /// <param name="signedData"></param>
        /// <returns></returns>
        public DicomCheck
            PreUploadFile(
                String ykiho,
                String reqCd,
                String reqNo,
                String imgCd,
                String fileName,
                String filePath,
                String fileCash,
                String signedData    //ES256으로 서명한 결과 값을 BASE64URL 인코딩한 값. (내용 : fileCash)
            )
        {
            // Returns the checked DicomCheck only when the server accepts the pre-registration.
            // Null means ErrDICOM, a header failure, a rejected post or an exception, and
            // UploadRow reports each of these as REGIST.
            DicomCheck retval = null;

            //DICOM 정보 체크
            DicomCheck dicom = CheckDicom(fileCash);
            //ERROR 발생시 NULL 발송
            if (dicom.Type == Core.DicomState.ErrDICOM)
            {
                return retval;
            }

            //과거버전 -> 원전버전
            String rdgsptClfCd = reqCd;
            // REQ becomes 01 and SDBK becomes 02; any other code is sent as given, so 03 stays 03.
            if (rdgsptClfCd == Elmetro.Di.FileUpload.Api.Util.FileUpListUtil.FileUpMode.REQ.ToString()) //진료의뢰서 = 거수
            {
                rdgsptClfCd = "01";
            }
            else if (rdgsptClfCd == Elmetro.Di.FileUpload.Api.Util.FileUpListUtil.FileUpMode.SDBK.ToString()) //진료에대한소견서 = 소견
            {
                rdgsptClfCd = "02";
            }
            // The image code is converted by ImgTpEnumNumber.Cast before it is sent as imgTpCd.
            imgCd = ImgTpEnumNumber.Cast(imgCd.ToString());

            try
            {
              _httpUtil = new Elmetro.Di.FileUpload.Api.Util.HttpUtil();
              _httpUtil.SecurityType = HSecurityTypeEnum.NonTLS;
              // The endpoint path is pre/upload, under the same base as the upload and token URLs.
              _httpUtil.Url = string.Format("{0}://{1}:{2}/{3}/{4}", cfgHttpHeader, cfgSvrIPAddress, cfgSvrPort, cfgSvrFile, "pre/upload");
              Console.WriteLine(_httpUtil.Url.ToString());

                // The token header is built the same way as in UploadFile, from the static Token_*
                // fields.
                if (cfgSvrUseToken)
                {
                    try
                    {
                        var timeStamp = TokenService.__GetTimeStamp();
                        var origin = string.Format("{0}{1}{2}", Token_ToKenId, Token_Verifier, timeStamp);
                        var key = TokenService.__StringToByte(Token_Key);
                        var mac = TokenService.__MacAlgorithmValue(origin, key, Token_MacAlgorithm);

                        using (Elmetro.Token.Model.RequestHeader headerParam = new Elmetro.Token.Model.RequestHeader())
                        {
                            headerParam.UserId = Token_UserId;
                            headerParam.AuthenticationTokenIdentifier = Token_ToKenId;
                            headerParam.AuthenticationTokenVerifier = Token_Verifier;
                            headerParam.AuthenticationTimestamp = timeStamp;
                            headerParam.AuthenticationMac = mac;
                            headerParam.Success = true;

                            // set header
                            _httpUtil.TokenHeader = headerParam;

                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        SaveErrorLog(e.Message);
                        _httpUtil.Dispose();
                        return retval;
                    }
                }

                // NonDICOM files are still registered, with ETC as the study UID and empty study
                // fields; ErrDICOM files never reach this point.
                if (dicom.Type == DicomState.NonDICOM)
                {
                    dicom.StudyInstanceUID = "ETC";
                    dicom.StudyDate = "";
                    dicom.StudyDesc = "";
                    dicom.Modality = "";
                }

                // The JSON is assembled by hand. The path, the name and the DICOM description are
                // free text, so each is escaped as a JSON string value.
                StringBuilder sbJson = new StringBuilder();

                sbJson.AppendFormat("{0}", "{ ");
                // sno, apndFilePhsNm and apndFileSz are always sent empty; the codes, reqSdbkNo,
                // the study UID, the date and the modality are inserted as they are.
                sbJson.AppendFormat("\"clbtDiagTpCd\":\"{0}\", ", rdgsptClfCd.ToString());
                sbJson.AppendFormat("\"reqSdbkNo\":\"{0}\", ", reqNo.ToString());

                sbJson.AppendFormat("\"stdyUidId\":\"{0}\", ", dicom.StudyInstanceUID.ToString());
                sbJson.AppendFormat("\"sno\":\"{0}\", ", "");
                sbJson.AppendFormat("\"stdyDt\":\"{0}\", ", dicom.StudyDate.ToString());
                sbJson.AppendFormat("\"stdyDescNm\":\"{0}\", ", System.Web.HttpUtility.JavaScriptStringEncode(dicom.StudyDesc.ToString()));
                sbJson.AppendFormat("\"imgTpCd\":\"{0}\", ", imgCd.ToString());
                sbJson.AppendFormat("\"apndFilePth\":\"{0}\", ", System.Web.HttpUtility.JavaScriptStringEncode(filePath.ToString()));
                sbJson.AppendFormat("\"apndFileNm\":\"{0}\", ", System.Web.HttpUtility.JavaScriptStringEncode(fileName.ToString()));
                sbJson.AppendFormat("\"apndFilePhsNm\":\"{0}\", ", "");
                sbJson.AppendFormat("\"apndFileSz\":\"{0}\", ", "");
                sbJson.AppendFormat("\"modality\":\"{0}\" ", dicom.Modality.ToString());
                sbJson.AppendFormat("{0}", "}");

                // The escaping above already doubles backslashes, so C:\a\b.dcm is sent as
                // C:\\a\\b.dcm.
                String senTxt = sbJson.ToString();

                Console.WriteLine(senTxt);

                // Request POSTs the JSON body, and the reply text is parsed as Response<String>;
                // only its Result decides success.
                var data = Elmetro.Di.FileUpload.Api.Util.JsonUtil.DeserializeJS<Response<String>>(
                    _httpUtil.Request(HHttpRequestMethodEnum.POST, HContentTypeEnum.ApplicationJson, senTxt, false));

                if (data.Result.Equals(HResultEnum.SUCCESS))
                {
                    retval = dicom;
                }
                else
                {
                    SaveErrorLog("PreUploadFile 실패!!");
                    Console.WriteLine("PreUploadFile 실패!!");
                }
            }
            catch (Exception e)
            {
                SaveErrorLog(e.Message);
                Console.WriteLine(e.Message);
            }

            // The HttpUtil is disposed outside the try block, so it is released on every path that
            // reaches this line. The early return in the token branch disposes it itself.
            _httpUtil.Dispose();

            return retval;
        }



        /// <summary>
        /// Copies src into the cache folder for crdno, creating the folder if needed, and returns
        /// the cache path, or an empty string on any error. For example, with cache root R, crdno
        /// 17 and name a.dcm the file goes to R\17\a.dcm, and a copy left there by an earlier
        /// failed pass is overwritten.
        /// </summary>
        public String CopyFile(
            String crdno,
            String name,
            String src
            )
        {
            String dest = String.Empty;

            try
            {
                String path = string.Format("{0}\\{1}", Core._fulUtil.GetFileCashingPath(), crdno);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                String target = string.Format("{0}\\{1}", path, name);

                System.IO.File.Copy(src, target, true);
                dest = target;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);
            }

            return dest;
        }

        /// <summary>
        /// Deletes the cached file and then its per-row folder, returning true only when both
        /// deletes succeed. Deleting a file that no longer exists does not throw, but the folder
        /// delete is not recursive, so any other file left in the folder makes the call return
        /// false.
        /// </summary>
        public Boolean DelFile(
            String crdno,
            String tar
            )
        {
            Boolean retval = false;

            try
            {
                // Each delete is preceded by a pause of cfgDelay milliseconds; with the default of
                // 200 the call waits at least 400 ms.
                System.Threading.Thread.Sleep(Core.cfgDelay);

                System.IO.FileInfo fi = new System.IO.FileInfo(tar);
                fi.Delete();

                System.Threading.Thread.Sleep(Core.cfgDelay);

                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(string.Format("{0}\\{1}", Core._fulUtil.GetFileCashingPath(), crdno));
                di.Delete();

                retval = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);
            }

            return retval;
        }

        /// <summary>
        /// One pass over the queue: each row still below Retry.Count is copied, pre-registered,
        /// uploaded and attached in turn. A failed row is marked with its stage and counts a try.
        /// </summary>
        public void UploadList()
        {
            // RUN and STOP are set before the loop, so a watcher sees the pass as running and a
            // STOP left over from an earlier pass does not end this one.
            RUN = true;
            STOP = false;
            ICON = TrayIconEnum.IconUP;
            Boolean failed = false;

            // The table is read once, so rows added during the pass wait for the next one.
            foreach (DataRow row in GetFileUpList().Rows)
            {
                if (STOP)
                {
                    break;
                }

                // Example with Retry.Count 5: a row at TRY_CNT 4 is tried once more and, if it
                // fails, written back as 5, after which every pass skips it.
                int tryCnt = Convert.ToInt32(row["TRY_CNT"]);
                if (tryCnt >= cfgRetry)
                {
                    continue;
                }

                // Any non-empty stage counts as a failure; the row is marked with that stage and
                // ERR only when local DB updates are on.
                String stage = UploadRow(row);
                if (stage != String.Empty)
                {
                    failed = true;
                    String crdNo = row["CRD_NO"].ToString();
                    if (cfgLclDbUpdt)
                    {
                        UpdateFileUpState(crdNo, stage, "ERR");
                        UpdateFileUpRetry(crdNo, (tryCnt + 1).ToString());
                    }
                    SaveErrorLog(String.Format("{0} [{1}] {2} 실패", row["FILE_NM"], crdNo, stage));
                }

                // This check comes after the attempt, so skipped rows do not count; one attempted
                // row ends the pass.
                if (cfgOneByOne)
                {
                    break;
                }
            }

            // A pass that attempts no rows, or one stopped before any failure, ends as IconOK.
            ICON = failed ? TrayIconEnum.IconERR : TrayIconEnum.IconOK;
            RUN = false;
        }

        /// <summary>
        /// Uploads one queue row; returns the stage that failed, or an empty string when done.
        /// </summary>
        private String UploadRow(DataRow row)
        {
            // retval names the stage under way and moves on only after the previous step has
            // succeeded, so both an early return and an exception report the stage that was
            // running.
            String retval = "COPY";

            try
            {
                String crdNo = row["CRD_NO"].ToString();
                String ykiho = row["YKIHO"].ToString();
                String reqCd = row["REQ_CD"].ToString();
                String reqNo = row["REQ_NO"].ToString();
                String fileCd = row["FILE_CD"].ToString();
                String imgCd = row["IMG_CD"].ToString();
                String fileNm = row["FILE_NM"].ToString();
                String filePth = row["FILE_PTH"].ToString();
                String fileSz = row["FILE_SZ"].ToString();

                // The original file is copied into the cache first; the later steps read and send
                // the copy.
                String fileCash = CopyFile(crdNo, fileNm, filePth);
                if (fileCash == String.Empty || cfgTstErrCOPY)
                {
                    return retval;
                }
                if (cfgLclDbUpdt)
                {
                    UpdateFileUpCash(crdNo, fileCash);
                }

                retval = "REGIST";
                // The DICOM check reads the cached copy, while the server is given fileNm and the
                // original filePth.
                DicomCheck dicom = PreUploadFile(ykiho, reqCd, reqNo, imgCd, fileNm, filePth, fileCash, "");
                if (dicom == null || cfgTstErrREGIST)
                {
                    return retval;
                }
                SaveInfoLog(String.Format("{0}: {1}", fileNm, strDicomState(dicom.Type)));

                retval = "TRANS";
                // The cached copy is the file that is uploaded; the server path it returns is
                // stored and then attached below.
                String fileSvr = UploadFile(ykiho, reqNo, fileCd, fileNm, fileCash, fileSz, "");
                if (fileSvr == String.Empty || cfgTstErrTRANS)
                {
                    return retval;
                }
                if (cfgLclDbUpdt)
                {
                    UpdateFileUpSvr(crdNo, fileSvr);
                }

                retval = "UPDATE";
                ApndFiles afs = new ApndFiles();
                // The attachment record pairs the original local path with the server path from
                // the upload.
                afs.Add(fileNm, filePth, fileCd, fileSz, imgCd, row["ETC_IMG_TXT"].ToString(), fileSvr);
                if (!UpdateFile(ykiho, reqNo, reqCd, afs))
                {
                    return retval;
                }

                // DelFile's result is ignored, so a leftover cache copy does not fail the row;
                // removing the queue row then takes the row out of all later passes.
                DelFile(crdNo, fileCash);
                if (cfgLclDbUpdt)
                {
                    DeleteFileUpList(crdNo);
                }
                retval = String.Empty;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SaveErrorLog(e.Message);
            }

            return retval;
        }
        #endregion Network - Server/Local Server

        /// <summary>
        /// All the work happens in the DicomCheck constructor, and the result is never null.
        /// </summary>
        public DicomCheck CheckDicom(String src)
        {
            DicomCheck dicom = new DicomCheck(src);
            return dicom;
        }

        /// <summary>
        /// 타겟 로컬변수가 지정되어 있을때만 AgentCheck 수행
        /// </summary>
        /// <returns></returns>
        public static Boolean AgentCheck()
        {
            // Returns true when the check is on and no process named hiraiea is running, so true
            // means the agent is absent; with Agent.Check set to N it always returns false.
            Boolean retVal = false;

            //이슈 확인 차원에서 Agent 체크 우회 Config 추가
            if (cfgAgentChk)
            {
                if (System.Diagnostics.Process.GetProcessesByName("hiraiea").Length < 1)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public static Boolean ProcCheck()
        {
            Boolean retval = false;

            // When this program runs under that process name, GetProcessesByName counts this
            // process too, so a count above one means another instance is already running.
            if (System.Diagnostics.Process.GetProcessesByName("Elmetro.Di.FileUpload").Length > 1)
            {
                Console.WriteLine("프로세스 존재, 중복실행!!");
                retval = true;
            }

            return retval;
        }
    }
}
