/*
 * Result flag where FAILURE is 0, so an unset HResultEnum value reads as failure.
 */
namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HResultEnum
    {
        FAILURE = 0,
        SUCCESS = 1
    }
}
