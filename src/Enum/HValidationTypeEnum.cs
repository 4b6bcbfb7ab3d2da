/*
 * Names kinds of validation check; None is 0 and the default, and no member has a string tag.
 */
namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HValidationTypeEnum
    {
        None,
        Null,
        Type,
        Length,
        Value,
        Size
    }
}
