/*
 * Result of a metadata repair request: an error code from the constants, zero by default, plus an
 * untyped reason object.
 */
namespace Assets.Scripts.Profile
{
    public class RepairMetadataResponse
    {
        public const int DEFAULT_ERROR_CODE = 0;
        public const int EXCEPTION_PARSING_JSON = 1;
        public const int RESULT_NULL_AFTER_PARSING_JSON = 2;
        public const int SERVER_CANNOT_BE_CONTACTED_ERROR_CODE = 10;

        public object Reason { get; set; } = null;
        public int ErrorCode { get; set; } = 0;
    }
}
