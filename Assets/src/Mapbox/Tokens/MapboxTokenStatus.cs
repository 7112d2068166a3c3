/*
 * Access token validation outcomes, most with a Description explaining them.
 */
namespace Mapbox.Tokens
{
    public enum MapboxTokenStatus
    {
        [System.ComponentModel.Description("The token is valid and active")]
        TokenValid,

        [System.ComponentModel.Description("the token can not be parsed")]
        TokenMalformed,

        [System.ComponentModel.Description("the signature for the token does not validate")]
        TokenInvalid,

        [System.ComponentModel.Description("the token was temporary and expired")]
        TokenExpired,

        [System.ComponentModel.Description("the token's authorization has been revoked")]
        TokenRevoked,

        /// <summary>
        /// StatusNotYetSet has no Description and is the last member, so its value is 5. The enum's
        /// default value 0 is TokenValid, not this member.
        /// </summary>
        StatusNotYetSet
    }
}
