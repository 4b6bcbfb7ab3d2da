/*
 * Wraps one WebClient that this object owns and frees in Dispose. Send sets Content-Type and, when
 * TokenHeader is set, five token headers. It then posts the bytes to Url with the given verb and
 * decodes the answer as UTF-8. Request converts its enum arguments to their attribute strings and
 * its body to UTF-8 before calling Send.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;
using Elmetro.Di.FileUpload.Api.Enum;
using Elmetro.Token.Model;
using System;
using System.Net;
using System.Text;

namespace Elmetro.Di.FileUpload.Api.Util
{
    /// <summary>
    /// Sends one request to Url and hands back the answer's text. FileUpDownloader sends files the
    /// same way.
    /// </summary>
    public class HttpUtil : IDisposable
    {
        private readonly WebClient client = new WebClient();

        public String Url { get; set; }

        public HSecurityTypeEnum SecurityType { get; set; }

        public RequestHeader TokenHeader { get; set; }

        public String Request(HHttpRequestMethodEnum method, HContentTypeEnum contentType, String body, bool reserved)
        {
            // Encoding.GetBytes throws ArgumentNullException for a null body, so callers must pass
            // at least an empty string.
            return Send(EnumStringValueAttribute.GetStringValue(method), EnumStringValueAttribute.GetStringValue(contentType), Encoding.UTF8.GetBytes(body));
        }

        protected String Send(String method, String contentType, byte[] body)
        {
            if (SecurityType == HSecurityTypeEnum.TLS)
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this also affects every
                // later connection in the process, and it is not changed back for other security
                // types.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            client.Headers[HttpRequestHeader.ContentType] = contentType;
            if (TokenHeader != null)
            {
                client.Headers["UserId"] = TokenHeader.UserId;
                client.Headers["AuthenticationTokenIdentifier"] = TokenHeader.AuthenticationTokenIdentifier;
                client.Headers["AuthenticationTokenVerifier"] = TokenHeader.AuthenticationTokenVerifier;
                client.Headers["AuthenticationTimestamp"] = TokenHeader.AuthenticationTimestamp;
                client.Headers["AuthenticationMac"] = TokenHeader.AuthenticationMac;
            }

            // UploadData throws WebException on a network failure or a non-success status, so
            // callers get an exception rather than the answer text.
            return Encoding.UTF8.GetString(client.UploadData(Url, method, body));
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
