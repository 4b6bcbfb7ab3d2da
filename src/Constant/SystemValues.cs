/*
 * Gathers the fixed strings used to build and label FHIR-style Composition and ReferralRequest
 * data: coding-system URIs, OIDs, LOINC- and SNOMED-form codes with display texts, extension URLs
 * and short error tags. Almost everything is a const, so only two things run: the single settings
 * read behind OAUTH_CLIENT_SECRET and the string join in SetOrganizationOid. Eight attached-file
 * kinds follow one pattern: a base URL, a code and a display text, plus a matching Composition
 * extension URL that ends in an attached segment. The Guid attribute from
 * System.Runtime.InteropServices gives the class a fixed COM identity.
 */
using System.Runtime.InteropServices;

namespace Elmetro.Di.FileUpload.Api.Constant
{
    /// <summary>
    /// Holds the coding-system addresses, document codes and error tags shared by the upload API
    /// layer. Every member but OAUTH_CLIENT_SECRET is a const, so callers compile the value into
    /// their own assembly and must be rebuilt after any change here. The secret is read from the
    /// program's settings (OAuth.Client.Secret) instead.
    /// </summary>
    [Guid("B7C17136-C3E1-49DD-9ADF-BB70E2166CA0")]
    public class SystemValues
    {
        /// <summary>
        /// 공통 SystemValues - 회신 규격과 통일 : oauth token api
        /// </summary>
        public const string OAUTH_CLIENT_ID = "rm";
        /// <summary>
        /// Unlike the consts, this value is read at run time, once, when the class's static fields
        /// are first initialized. Editing the setting afterwards has no effect until the process
        /// restarts. If the key is missing from appSettings, the indexer returns null and the field
        /// stays null, and nothing here checks for that.
        /// </summary>
        public static readonly string OAUTH_CLIENT_SECRET = System.Configuration.ConfigurationManager.AppSettings["OAuth.Client.Secret"];

        /// <summary>
        /// 공통 SystemValues - 회신 규격과 통일 : patient api
        /// </summary>
        public const string PATIENT_SSN_SYSTEM_OID = "urn:oid:1.2.410.100110.40.1.3.1.1";

        /// <summary>
        /// CONDITION CODE
        /// </summary>
        public const string CONDITION_CODE_SYSTEM = "http://www.elmetro.or.kr/condition";

        /// <summary>
        /// HIE Patient Identifier
        /// </summary>
        public const string HIE_PATIENT_SYSTEM_OID = "urn:oid:1.2.410.100110.40.1.3.1";

        /// <summary>
        /// 공통 SystemValues - 회신 규격과 통일 : Practitioner
        /// </summary>
        public const string PRACTITIONER_IDENTIFIER_SYSTEM = "http://lic.mohw.go.kr";

        /// <summary>
        /// 공통 SystemValues - 회신 규격과 통일 : department api
        /// </summary>
        public const string DEPARTMENT_CODE_SYSTEM = "http://www.elmetro.or.kr/department";

        /// <summary>
        /// This is the only system in the class under the HL7 domain. Department codes themselves
        /// use DEPARTMENT_CODE_SYSTEM, whose text is repeated in
        /// REFERRALREQUEST_SPECIALTYCODING_DEPARTMENT_URL. Changing one of those two does not
        /// change the other.
        /// </summary>
        public const string DEPARTMENT_TYPE_SYSTEM = "http://hl7.org/fhir/organization-type";

        /// <summary>
        /// 공통 SystemValues - 회신 규격과 통일 : snomed
        /// </summary>
        public const string PROCEDURE_CODE_SYSTEM = "http://snomed.info/sct";

        /// <summary>
        /// 기관 ISO OID 접속사
        /// </summary>
        public const string ORGANIZATION_SYSTEM_OID_PREFIX = "urn:oid:1.2.410.100110.10.";

        /// <summary>
        /// 기관 - 의뢰
        /// </summary>
        public const string ORGANIZATION_REQUEST_IDENTIFIER_SYSTEM = "http://www.elmetro.or.kr/hospital/request";

        /// <summary>
        /// 기관 - 회송
        /// </summary>
        public const string ORGANIZATION_RECIPIENT_IDENTIFIER_SYSTEM = "http://www.elmetro.or.kr/hospital/recipient";

        /// <summary>
        /// 회송수신여부
        /// </summary>
        public const string ORGANIZATION_EXTENSION_RECIPIENT_STATUS = "http://www.elmetro.or.kr/hospital/recipient/status";

        /// <summary>
        /// 공통 SystemValues - 전자의무기록 첨부파일
        /// </summary>
        
        public const string BASIC_CODE_SYSTEM = "http://loinc.org";

        #region 진료기록부 공통
        /// <summary>
        /// 진료기록부(전자) - deprecated 대신 ATTACHED 사용해야함!
        /// </summary>
        public const string BASIC_MEDICAL_RECORD_URL = "http://www.elmetro.or.kr/referral/file/medical_record";
        /// <summary>
        /// The medical-record kind shows the triple that every attached-file kind here repeats:
        /// base URL, code and display text. Adding a new kind therefore needs all three plus a
        /// COMPOSITION_EXTENSION_..._ATTACHED_URL.
        /// </summary>
        public const string BASIC_MEDICAL_RECORD_CODE = "34133-9";
        public const string BASIC_MEDICAL_RECORD_CODE_DISPLAY = "진료기록부";
        #endregion
        #region 영상자료 공통
        /// <summary>
        /// Image and etc are the only kinds that have an extra TYPE URL next to their base URL. So
        /// only those two have a place for a sub-type under their base path.
        /// </summary>
        public const string BASIC_IMAGE_URL = "http://www.elmetro.or.kr/referral/file/image";
        public const string BASIC_IMAGE_TYPE = "http://www.elmetro.or.kr/referral/file/image/type";
        public const string BASIC_IMAGE_CODE = "18748-4";
        public const string BASIC_IMAGE_CODE_DISPLAY = "영상자료";

        /// <summary>
        /// This URL sits under the image path, not under BASIC_ETC_URL. Despite the ETC in its
        /// name, it extends image records only.
        /// </summary>
        public const string BASIC_IMAGE_TYPE_ETC_DETAIL = "http://www.elmetro.or.kr/referral/file/image/etc/detail";
        #endregion
        #region 검사결과지 공통
        public const string BASIC_TEST_RESULT_URL = "http://www.elmetro.or.kr/referral/file/test_result";
        public const string BASIC_TEST_RESULT_CODE = "30954-2";
        public const string BASIC_TEST_RESULT_CODE_DISPLAY = "검사결과";
        #endregion
        #region 기타 공통
        public const string BASIC_ETC_URL = "http://www.elmetro.or.kr/referral/file/etc";
        public const string BASIC_ETC_TYPE = "http://www.elmetro.or.kr/referral/file/etc/type";
        public const string BASIC_ETC_CODE = "11323-3";
        public const string BASIC_ETC_CODE_DISPLAY = "기타";
		#endregion
		#region 환자 상태 및 진료 소견
		/// <summary>
		/// Constants in this group use the ACCESSMENT spelling, while the matching attached-URL
		/// constant uses ASSESSMENT. A search for one spelling misses the other.
		/// </summary>
		public const string BASIC_ACCESSMENT_URL = "http://www.elmetro.or.kr/referral/file/assessment";
		public const string BASIC_ACCESSMENT_CODE = "51848-0";

		public const string BASIC_ACCESSMENT_CODE_DISPLAY = "환자 상태 및 진료소견";
		#endregion

		#region TCD-2670
		/// <summary>
		/// 퇴원요약지
		/// </summary>
		public const string BASIC_DISCHARGE_URL = "http://www.elmetro.or.kr/referral/file/discharge_summary";
		/// <summary>
		/// Discharge summary, outpatient initial record and outpatient progress record follow the
		/// same URL, code and display pattern. Their attached URLs are grouped in a separate region
		/// further down.
		/// </summary>
		public const string BASIC_DISCHARGE_CODE = "34105-7";

		public const string BASIC_DISCHARGE_CODE_DISPLAY = "퇴원요약지";

		/// <summary>
		/// 외래초진기록지
		/// </summary>
		public const string BASIC_OUTPATIENT_INITIAL_URL = "http://www.elmetro.or.kr/referral/file/outpatient_initial_record";
		public const string BASIC_OUTPATIENT_INITIAL_CODE = "34120-6";

		public const string BASIC_OUTPATIENT_INITIAL_CODE_DISPLAY = "외래초진기록지";

		/// <summary>
		/// 외래경과기록지
		/// </summary>
		public const string BASIC_OUTPATIENT_PROGRESS_URL = "http://www.elmetro.or.kr/referral/file/outpatient_progress_record";
		public const string BASIC_OUTPATIENT_PROGRESS_CODE = "34131-3";

		public const string BASIC_OUTPATIENT_PROGRESS_CODE_DISPLAY = "외래경과기록지";
		#endregion
		/// <summary>
		/// 전자 의무 기록 첨부파일 - Composition(COMPOSITION)
		/// </summary>
		public const string COMPOSITION_EXTENSION_MEDICAL_RECORD_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/medical_record/attached";
        /// <summary>
        /// Each attached URL is its kind's base URL with an attached segment appended. The two
        /// values are written out separately, not derived from each other, so renaming a base path
        /// means editing the matching attached URL by hand.
        /// </summary>
        public const string COMPOSITION_EXTENSION_TEST_RESULT_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/test_result/attached";
        public const string COMPOSITION_EXTENSION_IMAGE_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/image/attached";
        public const string COMPOSITION_EXTENSION_ETC_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/etc/attached";

		#region TCD 2670
		public const string COMPOSITION_EXTENSION_DISCHARGE_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/discharge_summary/attached";
		public const string COMPOSITION_EXTENSION_OUTPATIENT_INITIAL_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/outpatient_initial_record/attached";
		public const string COMPOSITION_EXTENSION_OUTPATIENT_PROGRESS_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/outpatient_progress_record/attached";
		#endregion
		/// <summary>
		/// The assessment attached URL sits outside the region above but still follows the
		/// base-plus-attached rule.
		/// </summary>
		public const string COMPOSITION_EXTENSION_ASSESSMENT_ATTACHED_URL = "http://www.elmetro.or.kr/referral/file/assessment/attached";

        /// <summary>
        /// These two detail URLs differ in shape: the comment one lives under the referral file
        /// path, the other directly under the referral detail path. They are not interchangeable
        /// even though both concern etc.
        /// </summary>
        public const string COMPOSITION_EXTENSION_DETAIL_ETC_COMMENT = "http://www.elmetro.or.kr/referral/file/detail/etc_comment";
        public const string COMPOSITION_EXTENSION_DETAIL_ETC = "http://www.elmetro.or.kr/referral/detail/etc";

        /// <summary>
        /// The from and to date extensions sit under a treatment path rather than the referral
        /// path, unlike most Composition extensions in this class.
        /// </summary>
        public const string COMPOSITION_EXTENSION_FROM_DATE = "http://www.elmetro.or.kr/treatment/from_date";
        public const string COMPOSITION_EXTENSION_TO_DATE = "http://www.elmetro.or.kr/treatment/to_date";
        /// <summary>
        /// Drug caution and communicable disease each come as a base extension plus a detail
        /// extension one level down. Keep each pair together when adding or moving entries.
        /// </summary>
        public const string COMPOSITION_EXTENSION_DRUG_CAUTION = "http://www.elmetro.or.kr/referral/drug_caution";
        public const string COMPOSITION_EXTENSION_DETAIL_DRUG_CAUTION = "http://www.elmetro.or.kr/referral/drug_caution/detail";
        public const string COMPOSITION_EXTENSION_COMU_DISEASE = "http://www.elmetro.or.kr/referral/communicable_disease";
        public const string COMPOSITION_EXTENSION_DETAIL_COMU_DISEASE = "http://www.elmetro.or.kr/referral/communicable_disease/detail";
        /// <summary>
        /// These detail URLs share one parent path with COMPOSITION_EXTENSION_DETAIL_ETC, one URL
        /// per topic named in the constant.
        /// </summary>
        public const string COMPOSITION_EXTENSION_DETAIL_REASON_URL = "http://www.elmetro.or.kr/referral/detail/reason";
		public const string COMPOSITION_EXTENSION_DETAIL_TREATMENT_TEST_HISTORY_URL = "http://www.elmetro.or.kr/referral/detail/treatment_test_history";
		public const string COMPOSITION_EXTENSION_DETAIL_PROBLEM_MEDICATION_HISTORY_URL = "http://www.elmetro.or.kr/referral/detail/problem_medication_history";
		public const string COMPOSITION_EXTENSION_DETAIL_FAMILY_ALLERGY_HISTORY_URL = "http://www.elmetro.or.kr/referral/detail/family_allergy_history";
		public const string COMPOSITION_EXTENSION_DETAIL_ASSESSMENT_URL = "http://www.elmetro.or.kr/referral/detail/assessment";

        /// <summary>
        /// 전자 의무 기록 첨부파일 - Composition(TYPE)
        /// </summary>
        public const string COMPOSITION_TYPE_SYSTEM = "http://loinc.org";
        /// <summary>
        /// Request and sendback compositions share this type code, and COMPOSITION_TYPE_SYSTEM
        /// holds the same text as BASIC_CODE_SYSTEM. Only the display and title strings tell the
        /// two kinds apart.
        /// </summary>
        public const string COMPOSITION_REQUEST_TYPE_CODE = "57133-1";
        public const string COMPOSITION_REQUEST_TYPE_DISPLAY = "진료의뢰서";
        /// <summary>
        /// The title repeats the display text, but the two are separate constants, so either can
        /// change on its own.
        /// </summary>
        public const string COMPOSITION_REQUEST_TITLE = "진료의뢰서";

        public const string COMPOSITION_SENDBACK_TYPE_CODE = "57133-1";
        public const string COMPOSITION_SENDBACK_TYPE_DISPLAY = "진료회송서";
        public const string COMPOSITION_SENDBACK_TITLE = "진료회송서";

		/// <summary>
		/// 의뢰 회송 - ReferralRequest(URL)
		/// </summary>
		public const string REFERRALREQUEST_RELEASE_URL = "http://www.elmetro.or.kr/referral/form/release";
		/// <summary>
		/// This is kept as a string so the leading zero survives; parsed as a number it would
		/// become 90.
		/// </summary>
		public const string REFERRALREQUEST_RELEASE_STRING = "090";
        public const string REFERRALREQUEST_NUMBER_URL = "http://www.elmetro.or.kr/referral/form/number";

		/// <summary>
		/// Request and sendback referrals use separate identifier systems, so identifiers are
		/// scoped per direction and the same value under each stays distinct.
		/// </summary>
		public const string REFERRALREQUEST_IDENTIFIER_SYSTEM_REQUEST = "http://www.elmetro.or.kr/referral/request";
		public const string REFERRALREQUEST_IDENTIFIER_SYSTEM_SENDBACK = "http://www.elmetro.or.kr/referral/sendback";

		/// <summary>
		/// 의뢰 회송 - Type(TYPE)
		/// </summary>
		public const string REFERRALREQUEST_TYPE_SYSTEM = "http://snomed.info.sct";
        /// <summary>
        /// The codes and display texts form two pairs keyed by the REQUEST or SENDBACK suffix. Take
        /// both members of a pair from the same suffix.
        /// </summary>
        public const string REFERRALREQUEST_TYPE_CODE_REQUEST = "310449005";
        public const string REFERRALREQUEST_TYPE_CODE_SENDBACK = "185389009";
        public const string REFERRALREQUEST_TYPE_DISPLAY_REQUEST = "Referral to hospital";
        public const string REFERRALREQUEST_TYPE_DISPLAY_SENDBACK = "Follow-up visit";
        /// <summary>
        /// 의뢰 회송 - extension - patient - name
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_PATIENT_NAME_URL = "http://www.elmetro.or.kr/patient/name";
        /// <summary>
        /// Gender and birth sit under the referral path, while name, contact, number and address
        /// use the patient path. The prefix is not uniform across patient fields.
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_PATIENT_GENDER_URL = "http://www.elmetro.or.kr/referral/patient_gender";
        public const string REFERRALREQUEST_EXTENSION_PATIENT_CONTACT_URL = "http://www.elmetro.or.kr/patient/contact";
        public const string REFERRALREQUEST_EXTENSION_PATIENT_BIRTH_URL = "http://www.elmetro.or.kr/referral/patient_birth";
        public const string REFERRALREQUEST_EXTENSION_REQUEST_REQUEST_RETURN_URL = "http://www.elmetro.or.kr/referral/request/request_return";
        public const string REFERRALREQUEST_EXTENSION_CARE_ACCETABLE_URL = "http://www.elmetro.or.kr/referral/care_acceptable";

        /// <summary>
        /// 의뢰 회송 - reasonCode - request - reason - clinical - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_REASONCODE_REQUEST_CLINICAL_URL = "http://www.elmetro.or.kr/referral/request/reason/clinical";
        /// <summary>
        /// Request reasons are split into clinical and nonclinical, and each has a companion
        /// comment URL.
        /// </summary>
        public const string REFERRALREQUEST_REASONCODE_REQUEST_CLINICAL_COMMENT_URL = "http://www.elmetro.or.kr/referral/request/reason/clinical_comment";
        public const string REFERRALREQUEST_REASONCODE_REQUEST_NONCLINICAL_URL = "http://www.elmetro.or.kr/referral/request/reason/nonclinical";
        public const string REFERRALREQUEST_REASONCODE_REQUEST_NONCLINICAL_COMMENT_URL = "http://www.elmetro.or.kr/referral/request/reason/nonclinical_comment";

        /// <summary>
        /// 의뢰 회송 - extension - sendback - type - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_SENDBACK_TYPE_URL = "http://www.elmetro.or.kr/referral/sendback/type";
        public const string REFERRALREQUEST_EXTENSION_VISIT_TYPE_URL = "http://www.elmetro.or.kr/referral/visit_type";

        /// <summary>
        /// 의뢰 회송 - reasonCode - sendback - reason - clinical - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_REASONCODE_SENDBACK_CLINICAL_URL = "http://www.elmetro.or.kr/referral/sendback/reason/clinical";
        /// <summary>
        /// On the sendback side only the nonclinical reason has a comment URL; there is no clinical
        /// comment counterpart here.
        /// </summary>
        public const string REFERRALREQUEST_REASONCODE_SENDBACK_NONCLINICAL_URL = "http://www.elmetro.or.kr/referral/sendback/reason/nonclinical";
        public const string REFERRALREQUEST_REASONCODE_SENDBACK_NONCLINICAL_COMMENT_URL = "http://www.elmetro.or.kr/referral/sendback/reason/nonclinical_comment";

		/// <summary>
		/// 의뢰 회송 - specialty_coding - department - URL
		/// ReferralRequest.extension
		/// </summary>
		public const string REFERRALREQUEST_SPECIALTYCODING_DEPARTMENT_URL = "http://www.elmetro.or.kr/department";
		/// <summary>
		/// Sender department URLs sit under the department path and receiver ones under the
		/// recipient path, and each has a detail companion.
		/// </summary>
		public const string REFERRALREQUEST_SPECIALTYCODING_DEPARTMENTDETAIL_URL = "http://www.elmetro.or.kr/department/datail";
		public const string REFERRALREQUEST_SPECIALTYCODING_RECEIVE_DEPARTMENT_URL = "http://www.elmetro.or.kr/recipient/department";
		public const string REFERRALREQUEST_SPECIALTYCODING_RECEIVE_DEPARTMENTDETAIL_URL = "http://www.elmetro.or.kr/recipient/department/detail";

		/// <summary>
		/// 의뢰 회송 - extension - sendback - yadm_type - URL
		/// ReferralRequest.extension
		/// </summary>
		public const string REFERRALREQUEST_EXTENSION_SENDBACK_YADM_TYPE_URL = "http://www.elmetro.or.kr/referral/sendback/yadm_type";
        public const string REFERRALREQUEST_EXTENSION_SENDBACK_CLINIC_TYPE_URL = "http://www.elmetro.or.kr/referral/sendback/clinic_type";

        /// <summary>
        /// 의뢰 회송 - extension - sendback - reason - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_SENDBACK_REASON_URL = "http://www.elmetro.or.kr/referral/sendback/reason";
        /// <summary>
        /// This etc detail URL hangs under the sendback reason path, mirroring
        /// REFERRALREQUEST_EXTENSION_REQUEST_REASON_ETC_DETAIL_URL on the request side.
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_SENDBACK_REASON_ETC_DETAIL_URL = "http://www.elmetro.or.kr/referral/sendback/reason/etc/detail";
        /// <summary>
        /// Reservation date and comment are plain referral extensions, not scoped to request or
        /// sendback.
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_RESERVATION_DATE_URL = "http://www.elmetro.or.kr/referral/reservation_date";
        public const string REFERRALREQUEST_EXTENSION_RESERVATION_COMMENT_URL = "http://www.elmetro.or.kr/referral/reservation_comment";


        /// <summary>
        /// 의뢰 회송 - extension - partner - name - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_PARTNER_NAME_URL = "http://www.elmetro.or.kr/partner/name";
        public const string REFERRALREQUEST_EXTENSION_PARTNER_CONTACT_URL = "http://www.elmetro.or.kr/partner/contact";
        public const string REFERRALREQUEST_EXTENSION_PATIENT_NO_URL = "http://www.elmetro.or.kr/patient/number";
        public const string REFERRALREQUEST_EXTENSION_PATIENT_ADDR_URL = "http://www.elmetro.or.kr/patient/address";
        /// <summary>
        /// Request has its own yadm_type URL beside the sendback one above. The two values differ
        /// and must not be swapped.
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_REQUEST_YADM_TYPE_URL = "http://www.elmetro.or.kr/referral/request/yadm_type";

        /// <summary>
        /// 의뢰 회송 - extension - partner - reason - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_REQUEST_REASON_URL = "http://www.elmetro.or.kr/referral/request/reason";
        public const string REFERRALREQUEST_EXTENSION_REQUEST_REASON_ETC_DETAIL_URL = "http://www.elmetro.or.kr/referral/request/reason/etc/detail";

        /// <summary>
        /// 의뢰 회송 - extension - special - clinic - URL
        /// ReferralRequest.extension
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_SPECIAL_CLINIC_URL = "http://www.elmetro.or.kr/referral/request/special_clinic";

        #region ReferralRequest 보험정보
        /// <summary>
        /// 증번호 URL
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_INSURANCE_NUMBER_URL = "http://www.elmetro.or.kr/referral/insured/insurance_number";

        /// <summary>
        /// 증명  URL
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_INSURANCE_NAME_URL = "http://www.elmetro.or.kr/referral/insured/insurance_name";

        /// <summary>
        /// 피보험자 명 URL
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_INSURED_NAME_URL = "http://www.elmetro.or.kr/referral/insured/name";

        /// <summary>
        /// 주민등록번호  URL
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_INSURED_HPIN_URL = "http://www.elmetro.or.kr/referral/insured/hpin";

        /// <summary>
        /// 의료급여 또는 건강보험 구분  URL
        /// </summary>
        public const string REFERRALREQUEST_EXTENSION_INSURED_TYPE_URL = "http://www.elmetro.or.kr/referral/insured/type";
        #endregion
        /// <summary>
        /// 의뢰 회송 - URL - Error
        /// </summary>
        public const string ERROR_FHIR_SERVER = "Fhir_Server_Error";
        /// <summary>
        /// Each error tag is a distinct plain string. ERROR_FILE and ERROR_IMG_FILE separate
        /// general file errors from image file errors.
        /// </summary>
        public const string ERROR_UNKNOWN = "Unknown_Error";
        public const string ERROR_DUPLICATE = "Duplicate_Error";
        public const string ERROR_VALIDATE = "Validate_Error";
        public const string ERROR_CERTIFICATE = "Certificate_Error";
        public const string ERROR_TOKEN = "Token_Error";
        public const string ERROR_FILE = "File_Error";
        public const string ERROR_IMG_FILE = "ImageFile_Error";
      

        /// <summary>
        /// Builds an organization OID by appending organizationNumber to
        /// ORGANIZATION_SYSTEM_OID_PREFIX, whose trailing dot separates the two parts. No check is
        /// made on the input. A null argument is formatted as nothing, which yields the bare prefix
        /// ending in a dot.
        /// </summary>
        public static string SetOrganizationOid(string organizationNumber)
        {
            // For organizationNumber 12345 the result is the prefix followed by 12345, ending in
            // 10.12345. Any text, including spaces or letters, is appended as given.
            return string.Format("{0}{1}", ORGANIZATION_SYSTEM_OID_PREFIX, organizationNumber);
        }
    }
}
