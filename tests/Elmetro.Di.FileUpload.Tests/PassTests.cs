/*
 * Drives Core.UploadList end to end against the HieServer file server. It covers a full pass that
 * empties the queue, a pass with one failing row and one row out of tries, and the switches for
 * test errors, one-by-one processing and skipping local database updates. It also checks
 * Core.AgentCheck against a running hiraiea.exe. The settings are static on Core, so tests that
 * change them set them back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Elmetro.Di.FileUpload.Tests
{
    public class PassTests
    {
        [Fact]
        public void UploadList_UploadsEachQueuedFile_AndAttachesItToItsReferral()
        {
            Core core = Fixtures.Loaded();
            Fixtures.Sql("DELETE FROM FILE_UP_LIST");
            Fixtures.Seed("Req", "12345678R0006");
            Fixtures.Queue("P1", "REQ", "12345678R0006", Fixtures.WriteDicom("pass.dcm", true));
            Fixtures.Queue("P2", "REQ", "12345678R0006", Fixtures.WriteText("pass.txt", "plain"));
            // UploadList is passed as the action, so it runs while the server listens, and the
            // asserts run after the server has stopped.
            Fixtures.WithServer(null, core.UploadList);

            Assert.Equal(Core.TrayIconEnum.IconOK, Core.ICON);
            Assert.Equal(0, core.GetFileUpList().Rows.Count);
            // Both rows are expected to be attached in queue order to the seeded referral, each
            // with a path built as ykiho/number/file name.
            Assert.Equal(new[] { "12345678/12345678R0006/pass.dcm", "12345678/12345678R0006/pass.txt" }, Fixtures.Attachments("12345678R0006").Select(a => a.ServerFilePth));
            Assert.Equal("plain", File.ReadAllText(Path.Combine(Fixtures.ServerDir, "12345678", "12345678R0006", "pass.txt")));
            // The FileCash folder named after each CRD_NO is expected to be gone after a
            // successful upload.
            Assert.False(Directory.Exists(Path.Combine(Fixtures.Dir, "FileCash", "P1")));
            Assert.False(Directory.Exists(Path.Combine(Fixtures.Dir, "FileCash", "P2")));
        }

        [Fact]
        public void UploadList_MarksAFailedRow_AndSkipsARowOutOfTries()
        {
            Core core = Fixtures.Loaded();
            Fixtures.Sql("DELETE FROM FILE_UP_LIST");
            Fixtures.Queue("F1", "REQ", "12345678R9999", Fixtures.WriteText("fail.txt", "fail"));
            // F2 starts at cfgRetry tries, 5 from the config, so the pass leaves it untouched:
            // STAT_CD stays null and TRY_CNT stays 5.
            Fixtures.Queue("F2", "REQ", "12345678R9999", Fixtures.WriteText("tried.txt", "tried"), Core.cfgRetry);
            Fixtures.WithServer(null, core.UploadList);

            Assert.Equal(Core.TrayIconEnum.IconERR, Core.ICON);
            var failed = Fixtures.Row("F1");
            // 12345678R9999 has no seeded XML, and the row is expected to fail at the UPDATE step
            // with TRY_CNT raised from 0 to 1.
            Assert.Equal(new object[] { "UPDATE", "ERR", 1L }, new[] { failed["STAT_CD"], failed["STAT_TY"], failed["TRY_CNT"] });
            var tried = Fixtures.Row("F2");
            Assert.Equal(new object[] { DBNull.Value, 5L }, new[] { tried["STAT_CD"], tried["TRY_CNT"] });
        }

        [Fact]
        public void UploadList_HonoursTestErrorsOneByOneAndNoLocalDbUpdate_ThenUploadsTheRetry()
        {
            Core core = Fixtures.Loaded();
            Fixtures.Sql("DELETE FROM FILE_UP_LIST");
            Fixtures.Seed("Req", "12345678R0007");
            Fixtures.Queue("M1", "REQ", "12345678R0007", Fixtures.WriteText("m1.txt", "m1"));
            Fixtures.Queue("M2", "REQ", "12345678R0007", Fixtures.WriteText("m2.txt", "m2"));
            // The test-error switch makes the TRANS step fail, and one-by-one mode stops the pass
            // after one row, so M2 keeps TRY_CNT 0.
            Core.cfgTstErrTRANS = true;
            Core.cfgOneByOne = true;
            try
            {
                Fixtures.WithServer(null, core.UploadList);
                var first = Fixtures.Row("M1");
                Assert.Equal(new object[] { "TRANS", "ERR", 1L }, new[] { first["STAT_CD"], first["STAT_TY"], first["TRY_CNT"] });
                Assert.Equal(0L, Fixtures.Row("M2")["TRY_CNT"]);

                // With local database updates off, the second failing pass is expected to leave
                // M1's TRY_CNT at 1.
                Core.cfgLclDbUpdt = false;
                Fixtures.WithServer(null, core.UploadList);
                Assert.Equal(1L, Fixtures.Row("M1")["TRY_CNT"]);

                // The retry copies the file into the cache again, over the copy the failed pass read.
                Core.cfgTstErrTRANS = false;
                Core.cfgLclDbUpdt = true;
                Fixtures.WithServer(null, core.UploadList);
                Assert.Null(Fixtures.Row("M1"));
            }
            finally
            {
                // These are restored in finally so that a failed assert still leaves later tests
                // with the default switches.
                Core.cfgTstErrTRANS = false;
                Core.cfgOneByOne = false;
                Core.cfgLclDbUpdt = true;
            }
        }

        [Fact]
        public void AgentCheck_IsFalseWhileTheAgentRuns_AndTrueAfterUnlessSwitchedOff()
        {
            // The flag is set first because, with it off, AgentCheck is expected to return false
            // no matter what is running.
            Core.cfgAgentChk = true;
            Process agent = Process.Start(Path.Combine(Fixtures.Dir, "hiraiea.exe"));
            try
            {
                // While hiraiea.exe runs, AgentCheck is expected to return false.
                Assert.False(Core.AgentCheck());
            }
            finally
            {
                agent.Kill();
                // WaitForExit makes sure the process has ended before the next check expects true.
                agent.WaitForExit();
            }
            Assert.True(Core.AgentCheck());

            Core.cfgAgentChk = false;
            Assert.False(Core.AgentCheck());
            // The flag is set back because it is static and later tests read it.
            Core.cfgAgentChk = true;
        }
    }
}
