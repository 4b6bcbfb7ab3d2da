using Elmetro.Di.FileUpload.Api.Enum;
using System;

namespace Elmetro.Di.FileUpload.Api.Model.File
{
    /// <summary>
    /// A file sent to the file server and the server's description of the stored file.
    /// </summary>
    public class HFileInfo
    {
        public HReqSdbkTpEnum2 ReferralType2 { get; set; }

        public String FileName { get; set; }

        public String RequestSendBackNumber { get; set; }

        public HFileTpEnum2 FileType2 { get; set; }

        public String FilePath { get; set; }

        public String Size { get; set; }

        public String OrganizationNumber { get; set; }
    }
}
