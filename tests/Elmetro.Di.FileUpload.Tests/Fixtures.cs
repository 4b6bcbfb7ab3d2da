/*
 * Puts Core and its surroundings into a known state: it loads the shipped config, runs the
 * HieServer file server, edits the FileUpList.db SQLite queue directly, seeds referral XML, and
 * writes text and DICOM files into the startup folder. Queue and Row both go through
 * Core.GetFileUpList, Queue by way of Sql. WriteDicom builds every element through WriteElement
 * and WriteTag.
 */
using Elmetro.Di.Com.Model;
using Elmetro.Di.Com.Service.Library;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

// Core keeps its settings and queue in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elmetro.Di.FileUpload.Tests
{
    static class Fixtures
    {
        /// <summary>
        /// Used as YKIHO in queued rows and as the first folder of server paths such as
        /// 12345678/12345678R0004/name.
        /// </summary>
        public const String Ykiho = "12345678";
        /// <summary>
        /// The config, the log folder, the queue database and every file the tests write all sit
        /// under the test runner's startup path.
        /// </summary>
        public static readonly String Dir = System.Windows.Forms.Application.StartupPath;
        public static readonly String ServerDir = Path.Combine(Dir, "HieFiles");

        public static Core Loaded()
        {
            // LoadConfig returns an empty string on success and error text otherwise, so a failure
            // here shows that text in the test output.
            Assert.Equal("", Core.LoadConfig());
            return Core.GetInstance();
        }

        /// <summary>
        /// Runs action while the exchange's file server stand-in listens on the port the agent
        /// config names.
        /// </summary>
        public static void WithServer(String tokenKey, Action action)
        {
            // A null tokenKey starts the server with no key and no MAC algorithm, while any key
            // pairs with HmacSHA256. The port comes from Core.cfgSvrPort, so LoadConfig must run
            // before this.
            HieServer.FileServer server = new HieServer.FileServer(Convert.ToInt32(Core.cfgSvrPort), ServerDir, tokenKey, tokenKey == null ? null : "HmacSHA256");
            server.Start();
            try
            {
                action();
            }
            finally
            {
                // Stop runs in finally even when an assert inside action fails, so the next test
                // can start its own server on the same port.
                server.Stop();
            }
        }

        public static void Sql(String sql, params object[] values)
        {
            // The result is thrown away; the call is made only for its effect on Core's database
            // before the raw connection opens.
            Core.GetInstance().GetFileUpList();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, "FileUpList.db")))
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by index as @p0, @p1 and so on, so the SQL must name each
                    // parameter after its position in values.
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Queues a file the way the referral client does.
        /// </summary>
        public static void Queue(String crdNo, String reqCd, String reqNo, String filePath, int tryCnt = 0)
        {
            // FILE_CD and IMG_CD are fixed, FILE_NM is the bare file name and FILE_SZ the byte
            // length as text. STAT_CD is left unset, and PassTests reads it as DBNull on a row
            // never tried.
            Sql("INSERT INTO FILE_UP_LIST (CRD_NO, YKIHO, REQ_CD, REQ_NO, FILE_CD, IMG_CD, ETC_IMG_TXT, FILE_NM, FILE_PTH, FILE_SZ, TRY_CNT) "
                + "VALUES (@p0, @p1, @p2, @p3, 'ImageResultFile', 'CT', '', @p4, @p5, @p6, @p7)",
                crdNo, Ykiho, reqCd, reqNo, Path.GetFileName(filePath), filePath, new FileInfo(filePath).Length.ToString(), tryCnt);
        }

        public static System.Data.DataRow Row(String crdNo)
        {
            // Returns null when no row has that CRD_NO, which is how tests check a delete. The
            // value is pasted into the filter, so it must not contain a quote.
            return Core.GetInstance().GetFileUpList().Select(String.Format("CRD_NO = '{0}'", crdNo)).SingleOrDefault();
        }

        public static void Seed(String kind, String number)
        {
            // Writes ReqSdbk/{kind}_{number}.xml, for example Req_12345678R0002.xml, whose root
            // element is named after kind.
            Directory.CreateDirectory(Path.Combine(Dir, "ReqSdbk"));
            File.WriteAllText(Path.Combine(Dir, "ReqSdbk", kind + "_" + number + ".xml"), String.Format("<{0}><PatNm>홍길동</PatNm><FomVer>091</FomVer></{0}>", kind));
        }

        public static List<ApndFile> Attachments(String number)
        {
            return new ServiceLibrary().SrchReqMngrId(Ykiho, number).Req.ApndFiles;
        }

        public static String WriteText(String name, String text)
        {
            String path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static byte[] Ascii(String value)
        {
            return Encoding.ASCII.GetBytes(value);
        }

        private static byte[] EucKr(String value)
        {
            // Korean names and descriptions are stored as EUC-KR bytes, and CoreTests expects
            // CheckDicom to decode them back to the same text.
            return Encoding.GetEncoding("euc-kr").GetBytes(value);
        }

        /// <summary>
        /// Writes a DICOM Part 10 file in explicit or implicit VR little endian, less the tags in
        /// omit. A sequence of undefined length holds a Modality of its own, which a reader must
        /// step over.
        /// </summary>
        public static String WriteDicom(String name, bool explicitVr, params int[] omit)
        {
            // The tags are listed in ascending order, as a DICOM data set requires. The SQ entry
            // has no value and is written below as a nested sequence instead.
            var elements = new List<Tuple<int, String, byte[]>>
            {
                Tuple.Create(0x00080016, "UI", Ascii("1.2.840.10008.5.1.4.1.1.2")),
                Tuple.Create(0x00080018, "UI", Ascii("1.2.3.4.5.6")),
                Tuple.Create(0x00080020, "DA", Ascii("20261213")),
                Tuple.Create(0x00080060, "CS", Ascii("CT")),
                Tuple.Create(0x00081030, "LO", EucKr("흉부CT")),
                Tuple.Create(0x00081140, "SQ", (byte[])null),
                Tuple.Create(0x00100010, "PN", EucKr("홍길동")),
                Tuple.Create(0x0020000D, "UI", Ascii("1.2.3.4")),
                Tuple.Create(0x0020000E, "UI", Ascii("1.2.3.4.5")),
            };

            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            // A 128-byte zero preamble followed by the DICM marker forms the Part 10 header.
            w.Write(new byte[128]);
            w.Write(Ascii("DICM"));
            // The transfer syntax element is always written in explicit VR, as the meta group is,
            // and tells a reader which encoding the rest of the file uses.
            WriteElement(w, true, 0x00020010, "UI", Ascii(explicitVr ? "1.2.840.10008.1.2.1" : "1.2.840.10008.1.2"));
            // Omitted tags are matched by number, so passing 0x00080020 drops the DA element.
            foreach (var e in elements.Where(e => !omit.Contains(e.Item1)))
            {
                if (e.Item3 != null)
                {
                    WriteElement(w, explicitVr, e.Item1, e.Item2, e.Item3);
                    continue;
                }
                // The sequence is written with undefined length: the tag, then SQ plus two
                // reserved bytes when explicit, then length 0xFFFFFFFF. One undefined-length item
                // holds Modality XX, and an item delimiter and a sequence delimiter, each with
                // zero length, close it.
                WriteTag(w, e.Item1);
                if (explicitVr)
                {
                    w.Write(Ascii("SQ\0\0"));
                }
                w.Write(0xFFFFFFFF);
                WriteTag(w, unchecked((int)0xFFFEE000));
                w.Write(0xFFFFFFFF);
                WriteElement(w, explicitVr, 0x00080060, "CS", Ascii("XX"));
                WriteTag(w, unchecked((int)0xFFFEE00D));
                // Writing the int 0 puts four zero bytes down as the delimiter's length.
                w.Write(0);
                WriteTag(w, unchecked((int)0xFFFEE0DD));
                w.Write(0);
            }

            String path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, stream.ToArray());
            return path;
        }

        private static void WriteTag(BinaryWriter w, int tag)
        {
            // The group goes first, then the element, each as a little-endian ushort; 0x00080060
            // becomes 0008 then 0060.
            w.Write((ushort)(tag >> 16));
            w.Write((ushort)tag);
        }

        private static void WriteElement(BinaryWriter w, bool explicitVr, int tag, String vr, byte[] value)
        {
            if (value.Length % 2 == 1)
            {
                value = value.Concat(new byte[] { 0x20 }).ToArray();
            }
            WriteTag(w, tag);
            if (explicitVr)
            {
                w.Write(Ascii(vr));
                // Explicit VR writes the two-letter VR and a 16-bit length, while implicit VR
                // omits the VR and uses a 32-bit length.
                w.Write((ushort)value.Length);
            }
            else
            {
                w.Write(value.Length);
            }
            w.Write(value);
        }
    }
}
