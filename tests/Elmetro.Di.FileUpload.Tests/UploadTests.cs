/*
 * Calls Core's single-file uploads against the HieServer file server. The tests check
 * PreUploadFile's registration of DICOM data, UploadFile's stored file and returned server path,
 * and the same upload sent with a signed token under a matching key and under a different one. The
 * registration line and the uploaded bytes are read back from files the server writes under
 * ServerDir.
 */
using System;
using System.IO;
using Xunit;

namespace Elmetro.Di.FileUpload.Tests
{
    public class UploadTests
    {
        [Fact]
        public void PreUploadFile_RegistersDicomDataAndAQuotedName_AndAnEmptyNameIsRefused()
        {
            Core core = Fixtures.Loaded();
            String path = Fixtures.WriteDicom("pre.dcm", true);
            String registrations = Path.Combine(Fixtures.ServerDir, "preupload.txt");
            // The registration file is deleted first, so the single line read below comes from
            // this test alone.
            File.Delete(registrations);
            Core.DicomCheck dicom = null, refused = null;
            Fixtures.WithServer(null, () =>
            {
                // The file name holds double quotes, which are expected in the JSON registration
                // escaped with a backslash.
                dicom = core.PreUploadFile(Fixtures.Ykiho, "REQ", "12345678R0003", "CT", "pre \"1\".dcm", path, path, "");
                // An empty file name makes PreUploadFile return null and register nothing, as the
                // single registration line confirms.
                refused = core.PreUploadFile(Fixtures.Ykiho, "REQ", "12345678R0003", "CT", "", path, path, "");
            });

            Assert.Equal(Core.DicomState.DICOM, dicom.Type);
            Assert.Null(refused);
            String registered = Assert.Single(File.ReadAllLines(registrations));
            Assert.Contains("\"reqSdbkNo\":\"12345678R0003\"", registered);
            Assert.Contains("\"stdyUidId\":\"1.2.3.4\"", registered);
            // Image type CT is expected to be sent as imgTpCd 01.
            Assert.Contains("\"imgTpCd\":\"01\"", registered);
            Assert.Contains("\"apndFileNm\":\"pre \\\"1\\\".dcm\"", registered);
        }

        [Fact]
        public void UploadFile_StoresTheFile_AndReturnsItsServerPath()
        {
            Core core = Fixtures.Loaded();
            // The Korean file name is expected to keep its form in both the returned path and the
            // server folder.
            String path = Fixtures.WriteText("업로드.txt", "attachment");
            Fixtures.WithServer(null, () =>
                Assert.Equal("12345678/12345678R0004/업로드.txt", core.UploadFile(Fixtures.Ykiho, "12345678R0004", "EtcFile", "업로드.txt", path, "10", "")));
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(Path.Combine(Fixtures.ServerDir, "12345678", "12345678R0004", "업로드.txt")));
        }

        [Fact]
        public void SignedUpload_IsAcceptedUnderTheTokenKey_AndRefusedUnderAnother()
        {
            Core core = Fixtures.Loaded();
            String path = Fixtures.WriteText("signed.txt", "signed");
            // The token settings are static on Core; only cfgSvrUseToken is switched off again in
            // finally.
            Core.cfgSvrUseToken = true;
            Core.Token_Key = "token-key";
            Core.Token_UserId = Fixtures.Ykiho;
            Core.Token_ToKenId = "token-id";
            Core.Token_Verifier = "verifier";
            Core.Token_MacAlgorithm = "HmacSHA256";
            try
            {
                Fixtures.WithServer("token-key", () =>
                    Assert.Equal("12345678/12345678R0005/signed.txt", core.UploadFile(Fixtures.Ykiho, "12345678R0005", "EtcFile", "signed.txt", path, "6", "")));
                // Under a key the server does not share, UploadFile is expected to return an empty
                // string instead of a path.
                Fixtures.WithServer("other-key", () =>
                    Assert.Equal("", core.UploadFile(Fixtures.Ykiho, "12345678R0005", "EtcFile", "signed.txt", path, "6", "")));
            }
            finally
            {
                Core.cfgSvrUseToken = false;
            }
        }
    }
}
