/*
 * Lists three content types, each tagged with an EnumStringValue holding its MIME-style string
 * form.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;

namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HContentTypeEnum
    {
        [EnumStringValue("application/json")]
        ApplicationJson,

        [EnumStringValue("application/xml")]
        ApplicationXml,

        [EnumStringValue("plain/text")]
        PlainText,
    }
}
