/*
 * Defines two separate enums with identical members and string tags, mapping eight file kinds to
 * the codes 1 to 8. None comes first with no tag, so each member's integer equals its code; for
 * example, EtcFile is 5 and tagged 5.
 */
using Elmetro.Di.FileUpload.Api.ElementModel;

namespace Elmetro.Di.FileUpload.Api.Enum
{
    public enum HFileTpEnum
    {
        /// <summary>
        /// None has no code; inserting a member above the end would shift integers away from their
        /// tags.
        /// </summary>
        None,

        [EnumStringValue("1")]
        Assessment, // 환자상태

        [EnumStringValue("2")]
        MedicalRecordFile, // 진료기록부

        [EnumStringValue("3")]
        TestResultFile, // 검사결과지

        [EnumStringValue("4")]
        ImageResultFile, // 영상자료

        [EnumStringValue("5")]
        EtcFile, // 기타

		[EnumStringValue("6")]	// TCD-2670
		DischargeSummary, // 퇴원요약지

		[EnumStringValue("7")]
		OutpatientInitFile, // 외래초진기록지

		[EnumStringValue("8")]
		OutpatientProgFile, // 외래경과기록지
    }

	/// <summary>
	/// This is a distinct type, so values pass to HFileTpEnum only by cast, which works because the
	/// order matches.
	/// </summary>
	public enum HFileTpEnum2
	{
		None,

		[EnumStringValue("1")]
		Assessment, // 환자상태

		[EnumStringValue("2")]
		MedicalRecordFile, // 진료기록부

		[EnumStringValue("3")]
		TestResultFile, // 검사결과지

		[EnumStringValue("4")]
		ImageResultFile, // 영상자료

		[EnumStringValue("5")]
		EtcFile, // 기타

		[EnumStringValue("6")]	// TCD-2670
		DischargeSummary, // 퇴원요약지

		[EnumStringValue("7")]
		OutpatientInitFile, // 외래초진기록지

		[EnumStringValue("8")]
		OutpatientProgFile, // 외래경과기록지
	}


}
