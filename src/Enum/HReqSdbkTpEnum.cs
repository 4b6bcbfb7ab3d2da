/*
 * Defines two identical enums for request and sendback direction, tagged 01 and 02, plus All,
 * which carries no two-digit code.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;

namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HReqSdbkTpEnum
    {
        [EnumStringValue("")]
        All,

        [EnumStringValue("01")]
        Request,

        [EnumStringValue("02")]
        Sendback,
    }

	public enum HReqSdbkTpEnum2
	{
		[EnumStringValue("")]
		All,

		[EnumStringValue("01")]
		Request,

		[EnumStringValue("02")]
		Sendback,
	}
}
