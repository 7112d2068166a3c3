/*
 * Defines integer codes grouped by leading digits: 2xxx for service exceptions and null responses,
 * 3xxx for JSON parse, function invoke and cloud-service failures, 5xxx for login failures and
 * 6xxx for internal and server sync errors. Within a group, the tens digit separates sub-kinds and
 * the last digit numbers call sites, as in 2011–2013 against 2021–2026. The class holds only
 * constants, so code refers to it by type and never creates an instance.
 */
namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Each member is a public const, so its value is copied into calling code when that code is
    /// compiled, and code in another assembly keeps the old number until it is rebuilt.
    /// </summary>
    public class UserVisibleErrorCodes
    {
        public const int AWS_SERVER_ERROR_CODE_0005 = 5;

        public const int AWS_EXCEPTION_ERROR_1 = 2011;

        public const int AWS_EXCEPTION_ERROR_2 = 2012;

        public const int AWS_EXCEPTION_ERROR_3 = 2013;

        public const int AWS_NULL_RESPONSE_ERROR_1 = 2021;

        public const int AWS_NULL_RESPONSE_ERROR_2 = 2022;

        public const int AWS_NULL_RESPONSE_ERROR_3 = 2023;

        public const int AWS_NULL_RESPONSE_ERROR_4 = 2024;

        public const int AWS_NULL_RESPONSE_ERROR_5 = 2025;

        public const int AWS_NULL_RESPONSE_ERROR_6 = 2026;



        /// <summary>
        /// The ten JSON parse codes run 3011 to 3020, directly below the invoke codes at 3021, so
        /// adding an eleventh here would take a value the next group already uses.
        /// </summary>
        public const int JSON_PARSE_FAIL_1 = 3011;

        public const int JSON_PARSE_FAIL_2 = 3012;

        public const int JSON_PARSE_FAIL_3 = 3013;

        public const int JSON_PARSE_FAIL_4 = 3014;

        public const int JSON_PARSE_FAIL_5 = 3015;

        public const int JSON_PARSE_FAIL_6 = 3016;

        public const int JSON_PARSE_FAIL_7 = 3017;

        public const int JSON_PARSE_FAIL_8 = 3018;

        public const int JSON_PARSE_FAIL_9 = 3019;

        public const int JSON_PARSE_FAIL_10 = 3020;


        public const int LAMBDA_INVOKE_ERROR_1 = 3021;

        public const int LAMBDA_INVOKE_ERROR_2 = 3022;

        public const int LAMBDA_INVOKE_ERROR_3 = 3023;

        public const int LAMBDA_INVOKE_ERROR_4 = 3024;

        public const int LAMBDA_INVOKE_ERROR_5 = 3025;

        public const int LAMBDA_INVOKE_ERROR_6 = 3026;

        public const int LAMBDA_INVOKE_ERROR_7 = 3027;

        public const int LAMBDA_INVOKE_ERROR_8 = 3028;

        public const int LAMBDA_INVOKE_ERROR_9 = 3029;

        public const int LAMBDA_INVOKE_ERROR_10 = 3030;


        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_1 = 3031;

        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_2 = 3031;

        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_3 = 3031;

        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_4 = 3031;

        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_5 = 3031;

        public const int CLOUD_SERVICE_SUCCESS_EXCEPTION_6 = 3031;

        /// <summary>
        /// Login codes use 5001–5004, one per failure stage named in each constant.
        /// </summary>
        public const int LOGIN_FAILURE_EXCEPTION_IN_RESPONSE = 5001;
        public const int LOGIN_FAILURE_EMPTY_RESPONSE = 5002;
        public const int LOGIN_FAILURE_EXCEPTION_ON_INVOKE_REQUEST = 5003;
        public const int LOGIN_FAILURE_INTERNAL_ERROR_4 = 5004;

        /// <summary>
        /// Internal sync codes use 6001–6004, and the server-side codes below start at 6101,
        /// leaving room to add more to either group without overlap.
        /// </summary>
        public const int APPSYNC_ERROR_INTERNAL_1 = 6001;
        public const int APPSYNC_ERROR_INTERNAL_2 = 6002;
        public const int APPSYNC_ERROR_INTERNAL_3 = 6003;
        public const int APPSYNC_ERROR_INTERNAL_4 = 6004;

        public const int APPSYNC_ERROR_SERVER_1 = 6101;
        public const int APPSYNC_ERROR_SERVER_2 = 6102;
        public const int APPSYNC_ERROR_SERVER_3 = 6103;
        public const int APPSYNC_ERROR_SERVER_4 = 6104;
    }
}
