/*
 * Exercises Core's config loading, upload-queue row updates, DICOM inspection, attachment
 * recording, logging and OID building against files in the test runner's startup folder. Each test
 * gets its config, database rows, seeded referral files and generated DICOM files from Fixtures.
 * Core's settings are static and shared, so a test that edits a shipped file restores it before it
 * finishes.
 */
using Elmetro.Di.Com.Enum;
using Elmetro.Di.FileUpload.Api.Constant;
using Elmetro.Di.Com.Service.Library;
using System;
using System.IO;
using Xunit;

namespace Elmetro.Di.FileUpload.Tests
{
    public class CoreTests
    {
        [Fact]
        public void LoadConfig_ReadsShippedSettings_AndNamesAMissingKey()
        {
            // Loaded asserts that LoadConfig returns an empty string, so the cfg fields checked
            // below hold the values of the shipped config.
            Fixtures.Loaded();
            Assert.Equal("127.0.0.1", Core.cfgSvrIPAddress);
            Assert.Equal("18080", Core.cfgSvrPort);
            Assert.Equal("hie", Core.cfgSvrFile);
            Assert.Equal(5, Core.cfgRetry);
            Assert.False(Core.cfgMngMode);

            String agentConfig = Path.Combine(Fixtures.Dir, "hiraiea.exe.config");
            String shipped = File.ReadAllText(agentConfig);
            try
            {
                // Renaming the key leaves the port setting absent, and the expected message names
                // the missing key with its middle part blank.
                File.WriteAllText(agentConfig, shipped.Replace("Server.Local.Port", "Server.Other.Port"));
                Assert.StartsWith("Agent 설정 읽기 오류: Server..Port", Core.LoadConfig());
            }
            finally
            {
                // Writing the shipped text back in finally keeps later tests, which all load
                // config through Fixtures.Loaded, from reading the broken file.
                File.WriteAllText(agentConfig, shipped);
            }
        }

        [Fact]
        public void Queue_UpdatesAndDeletesRows_AndAnUnknownRowChangesNothing()
        {
            Core core = Fixtures.Loaded();
            // Emptying the table first makes the final row count equal exactly the one row queued
            // here.
            Fixtures.Sql("DELETE FROM FILE_UP_LIST");
            Fixtures.Queue("Q1", "REQ", "12345678R0001", Fixtures.WriteText("q1.txt", "q1"));

            Assert.True(core.UpdateFileUpState("Q1", "TRANS", "ERR"));
            // The retry count is passed as text, but the row gives it back as the long 2.
            Assert.True(core.UpdateFileUpRetry("Q1", "2"));
            Assert.True(core.UpdateFileUpCash("Q1", "cash"));
            Assert.True(core.UpdateFileUpSvr("Q1", "svr"));
            var row = Fixtures.Row("Q1");
            Assert.Equal(new object[] { "TRANS", "ERR", 2L, "cash", "svr" }, new[] { row["STAT_CD"], row["STAT_TY"], row["TRY_CNT"], row["FILE_CASH"], row["FILE_SVR"] });

            // A CRD_NO with no row makes each update and the delete return false and leaves the
            // queued row alone, as the count of 1 checks.
            Assert.False(core.UpdateFileUpState("NONE", "COPY", "ERR"));
            Assert.False(core.UpdateFileUpRetry("NONE", "1"));
            Assert.False(core.DeleteFileUpList("NONE"));
            Assert.Equal(1, core.GetFileUpList().Rows.Count);

            Assert.True(core.DeleteFileUpList("Q1"));
            Assert.Null(Fixtures.Row("Q1"));
        }

        [Fact]
        public void DicomCheck_TellsDicomFromBrokenAndPlainFiles()
        {
            Core core = Core.GetInstance();

            // The explicit-VR file holds EUC-KR text and a second Modality, XX, inside a sequence,
            // so the expected CT shows the top-level value wins over the nested one.
            var dicom = core.CheckDicom(Fixtures.WriteDicom("ok.dcm", true));
            Assert.Equal("DICOM", Core.strDicomState(dicom.Type));
            Assert.Equal("홍길동", dicom.PatName);
            Assert.Equal("흉부CT", dicom.StudyDesc);
            Assert.Equal("CT", dicom.Modality);
            Assert.Equal("1.2.3.4", dicom.StudyInstanceUID);
            Assert.Equal("20261213", dicom.StudyDate);

            // This file is implicit VR and lacks the DA element, tag 0x00080020, and the test
            // expects the error state rather than NONDICOM.
            var broken = core.CheckDicom(Fixtures.WriteDicom("nodate.dcm", false, 0x00080020));
            Assert.Equal("DICOM 오류", Core.strDicomState(broken.Type));

            // A plain text file is expected to come back as NONDICOM with its SOP instance UID set
            // to ETC.
            var plain = core.CheckDicom(Fixtures.WriteText("plain.txt", "not an image"));
            Assert.Equal("NONDICOM", Core.strDicomState(plain.Type));
            Assert.Equal("ETC", plain.SOPInstanceUID);
        }

        [Fact]
        public void UpdateFile_AttachesToReferralAndSendBack_AndRefusesUnknownNumbers()
        {
            Core core = Core.GetInstance();
            // Seed writes one Req and one Sdbk XML file so these two numbers exist; the 9999
            // numbers below have none and are refused.
            Fixtures.Seed("Req", "12345678R0002");
            Fixtures.Seed("Sdbk", "12345678S0002");
            Core.ApndFiles afs = new Core.ApndFiles();
            // Add is expected to return 1 for the first entry, and its "10" and "ImageResultFile"
            // strings come back as ImgTpEnum.MRI and FileTpEnum.ImageResultFile.
            Assert.Equal(1, afs.Add("a.dcm", "/local/a.dcm", "ImageResultFile", "10", "MRI", "", "12345678/12345678R0002/a.dcm"));

            Assert.True(core.UpdateFile(Fixtures.Ykiho, "12345678R0002", "REQ", afs));
            var attached = Assert.Single(Fixtures.Attachments("12345678R0002"));
            Assert.Equal("12345678/12345678R0002/a.dcm", attached.ServerFilePth);
            Assert.Equal(FileTpEnum.ImageResultFile, attached.FileTp);
            Assert.Equal(ImgTpEnum.MRI, attached.ImgTp);
            Assert.Equal("UPLOAD", attached.UpFlag);

            // The same ApndFiles set is attached to the send-back and read back through
            // SrchSdbkMngrId.
            Assert.True(core.UpdateFile(Fixtures.Ykiho, "12345678S0002", "SDBK", afs));
            Assert.Equal("a.dcm", Assert.Single(new ServiceLibrary().SrchSdbkMngrId(Fixtures.Ykiho, "12345678S0002").Sdbk.ApndFiles).FileNm);

            Assert.False(core.UpdateFile(Fixtures.Ykiho, "12345678R9999", "REQ", afs));
            Assert.False(core.UpdateFile(Fixtures.Ykiho, "12345678S9999", "SDBK", afs));
            // An unknown request code, here 01, is refused even for a seeded referral number.
            Assert.False(core.UpdateFile(Fixtures.Ykiho, "12345678R0002", "01", afs));
        }

        [Fact]
        public void SaveLogs_WriteDatedLinesToTodaysFile()
        {
            String marker = Guid.NewGuid().ToString("N");
            // A fresh GUID marker makes the asserts match only the lines written by this run.
            Core.GetInstance().SaveErrorLog(marker);
            Core.GetInstance().SaveInfoLog(marker);

            // The log lives under Log in the startup folder, one file per day named yyyyMMdd.log,
            // and each line carries the date as yyyy-MM-dd.
            DateTime now = DateTime.Now;
            String log = File.ReadAllText(Path.Combine(Fixtures.Dir, "Log", now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains(String.Format("{0:yyyy-MM-dd} ", now), log);
            Assert.Contains("[ERROR] File Upload - " + marker, log);
            Assert.Contains("[INFO] File Upload - " + marker, log);
        }

        [Fact]
        public void SetOrganizationOid_AppendsTheNumberToThePrefix()
        {
            // The number is appended after the last dot of the fixed OID prefix.
            Assert.Equal("urn:oid:1.2.410.100110.10.12345678", SystemValues.SetOrganizationOid("12345678"));
        }
    }
}
