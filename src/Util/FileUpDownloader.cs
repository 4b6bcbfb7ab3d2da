/*
 * Builds a multipart/form-data body in memory and sends it. The body holds six text parts from
 * HFileInfo (enum fields as their attribute strings), then a "file" part with the file's raw
 * bytes, then the closing boundary. The body goes by POST through HttpUtil.Send, and the answer
 * text is deserialized into T.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;
using Elmetro.Di.FileUpload.Api.Enum;
using Elmetro.Di.FileUpload.Api.Model.File;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Elmetro.Di.FileUpload.Api.Util
{
    /// <summary>
    /// Posts a file with its description as multipart/form-data and reads the answer as JSON.
    /// </summary>
    public class FileUpDownloader : HttpUtil
    {
        public T Upload<T>(HFileInfo fileInfo)
        {
            // The "N" format gives 32 hex digits with no dashes, making a clash with the file's
            // bytes unlikely; such a clash would cut the part short.
            String boundary = Guid.NewGuid().ToString("N");

            StringBuilder sb = new StringBuilder();
            AddField(sb, boundary, "ReferralType2", EnumStringValueAttribute.GetStringValue(fileInfo.ReferralType2));
            AddField(sb, boundary, "FileName", fileInfo.FileName);
            AddField(sb, boundary, "RequestSendBackNumber", fileInfo.RequestSendBackNumber);
            AddField(sb, boundary, "FileType2", EnumStringValueAttribute.GetStringValue(fileInfo.FileType2));
            AddField(sb, boundary, "Size", fileInfo.Size);
            AddField(sb, boundary, "OrganizationNumber", fileInfo.OrganizationNumber);
            // The part header ends with its blank line and the file bytes follow directly; the
            // leading "\r\n" of the closing boundary ends them.
            sb.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary, fileInfo.FileName);

            // The whole file is read into memory; a missing or locked path throws from
            // File.ReadAllBytes, and the exception leaves Upload.
            byte[] body = Encoding.UTF8.GetBytes(sb.ToString())
                .Concat(File.ReadAllBytes(fileInfo.FilePath))
                .Concat(Encoding.UTF8.GetBytes(String.Format("\r\n--{0}--\r\n", boundary)))
                .ToArray();

            return JsonUtil.DeserializeJS<T>(Send(EnumStringValueAttribute.GetStringValue(HHttpRequestMethodEnum.POST), "multipart/form-data; boundary=" + boundary, body));
        }

        private static void AddField(StringBuilder sb, String boundary, String name, String value)
        {
            // AppendFormat writes a null value as an empty string, so a missing field is still
            // sent, as an empty part.
            sb.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, name, value);
        }
    }
}
