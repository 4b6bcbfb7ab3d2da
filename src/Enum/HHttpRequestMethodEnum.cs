/*
 * Names four HTTP methods, each tagged with its exact upper-case method text.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;

namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HHttpRequestMethodEnum
    {
        [EnumStringValue("POST")]
        POST,

        [EnumStringValue("GET")]
        GET,

        [EnumStringValue("PUT")]
        PUT,

        [EnumStringValue("DELETE")]
        DELETE,
    }
}
