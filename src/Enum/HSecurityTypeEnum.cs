/*
 * Two-way choice of transport security; TLS is listed first and so is the default value.
 */
namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HSecurityTypeEnum
    {
        TLS,
        NonTLS,
    }
}
