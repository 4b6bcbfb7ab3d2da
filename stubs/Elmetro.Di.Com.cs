// Stand-in for Elmetro.Di.Com, the referral service client. Referral (Req) and send-back (Sdbk)
// records are kept one XML file each, ReqSdbk/Req_<number>.xml and ReqSdbk/Sdbk_<number>.xml,
// beside the program.
using Elmetro.Di.Com.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Elmetro.Di.Com.Enum
{
    public enum FileTpEnum
    {
        Zero,
        Assessment,
        MedicalRecordFile,
        TestResultFile,
        ImageResultFile,
        EtcFile
    }

    public enum ImgTpEnum
    {
        Zero,
        CT,
        MRI,
        XRAY,
        US,
        ETC
    }

    internal static class EnumText
    {
        /// <summary>
        /// The member a text names (or numbers), or the first member, Zero, when it names none.
        /// </summary>
        internal static T Cast<T>(String text) where T : struct
        {
            T retval;
            return (System.Enum.TryParse(text, true, out retval) && System.Enum.IsDefined(typeof(T), retval)) ? retval : default(T);
        }
    }

    public static class FileTpEnumStr
    {
        public static FileTpEnum Cast(String text)
        {
            return EnumText.Cast<FileTpEnum>(text);
        }
    }

    public static class ImgTpEnumStr
    {
        public static ImgTpEnum Cast(String text)
        {
            return EnumText.Cast<ImgTpEnum>(text);
        }
    }

    public static class ImgTpEnumNumber
    {
        /// <summary>
        /// The member's text to its two-digit number, e.g. "MRI" to "02".
        /// </summary>
        public static String Cast(String text)
        {
            return ((int)ImgTpEnumStr.Cast(text)).ToString("00");
        }
    }
}

namespace Elmetro.Di.Com.Model
{
    public class ApndFile
    {
        public String FileNo;
        public String FileNm;
        public Elmetro.Di.Com.Enum.FileTpEnum FileTp;
        public Elmetro.Di.Com.Enum.ImgTpEnum ImgTp;
        public String LocalFilePth;
        public String FileSz;
        public String EtcImgTxt;
        public String ServerFilePth;
        public String UpFlag;
    }

    /// <summary>
    /// What a referral and a send-back have in common.
    /// </summary>
    public abstract class ReqSdbkRecord
    {
        public String ReqSdbkNo;
        public String PatNm;
        public String FomVer;
        public List<ApndFile> ApndFiles = new List<ApndFile>();

        public void AddApndFile(ApndFile apndFile)
        {
            ApndFiles.Add(apndFile);
        }
    }

    public class Req : ReqSdbkRecord
    {
    }

    public class Sdbk : ReqSdbkRecord
    {
    }

    public class RespReq
    {
        public bool Success;
        public String ErrMsg;
        public Req Req;
    }

    public class RespSdbk
    {
        public bool Success;
        public String ErrMsg;
        public Sdbk Sdbk;
    }

    public class ReqSdbkSnd
    {
        public String PatNm;
        public String ReqSdbkNo;
    }

    public class RespReqSdbkSnd
    {
        public bool Success;
        public String ErrMsg;
        public ReqSdbkSnd ReqSdbkSnd;
    }
}

namespace Elmetro.Di.Com.Service.Library
{
    public class ServiceLibrary
    {
        public RespReq SrchReqMngrId(String ykiho, String reqNo)
        {
            RespReq retval = new RespReq();
            retval.Req = Load<Req>(reqNo, out retval.ErrMsg);
            retval.Success = retval.Req != null;
            return retval;
        }

        public RespSdbk SrchSdbkMngrId(String ykiho, String sdbkNo)
        {
            RespSdbk retval = new RespSdbk();
            retval.Sdbk = Load<Sdbk>(sdbkNo, out retval.ErrMsg);
            retval.Success = retval.Sdbk != null;
            return retval;
        }

        public RespReqSdbkSnd UpdReq(String ykiho, Req req)
        {
            return Store(req);
        }

        public RespReqSdbkSnd UpdSdbk(String ykiho, Sdbk sdbk)
        {
            return Store(sdbk);
        }

        private static String RecordPath(Type type, String number)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReqSdbk", String.Format("{0}_{1}.xml", type.Name, number));
        }

        private static T Load<T>(String number, out String errMsg) where T : ReqSdbkRecord
        {
            errMsg = null;
            String path = RecordPath(typeof(T), number);
            if (!File.Exists(path))
            {
                errMsg = String.Format("{0} {1}: no such record", typeof(T).Name, number);
                return null;
            }

            using (FileStream stream = File.OpenRead(path))
            {
                T record = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                record.ReqSdbkNo = number;
                return record;
            }
        }

        private static RespReqSdbkSnd Store<T>(T record) where T : ReqSdbkRecord
        {
            using (FileStream stream = File.Create(RecordPath(typeof(T), record.ReqSdbkNo)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, record);
            }

            RespReqSdbkSnd retval = new RespReqSdbkSnd();
            retval.Success = true;
            retval.ReqSdbkSnd = new ReqSdbkSnd { PatNm = record.PatNm, ReqSdbkNo = record.ReqSdbkNo };
            return retval;
        }
    }
}
