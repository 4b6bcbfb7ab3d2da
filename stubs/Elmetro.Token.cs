// Stand-in for Elmetro.Token, the token client. It issues and renews tokens itself, and signs a
// request header by the rule the uploader uses: the HMAC of token id + verifier + timestamp.
using Elmetro.Token.Model;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Elmetro.Token.Model
{
    public class AuthToken
    {
        public bool Success;
        public String ErrorMessage;
        public String UserId;
        public String ExpiredDate;
        public String Key;
        public String TokenId;
        public String Verifier;
        public String MacAlgorithm;
    }

    public class RequestHeader : IDisposable
    {
        public String UserId { get; set; }
        public String AuthenticationTokenIdentifier { get; set; }
        public String AuthenticationTokenVerifier { get; set; }
        public String AuthenticationTimestamp { get; set; }
        public String AuthenticationMac { get; set; }
        public bool Success { get; set; }

        /// <summary>
        /// A header holds nothing to release; its values stay readable after the using block.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace Elmetro.Token.Service
{
    public class TokenService
    {
        /// <summary>
        /// Tokens are issued here, not by the server at url.
        /// </summary>
        public TokenService(String url)
        {
        }

        public static String __GetTimeStamp()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        public static byte[] __StringToByte(String value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// The HMAC that algorithm names (e.g. HmacSHA256) of origin under key, as Base64.
        /// </summary>
        public static String __MacAlgorithmValue(String origin, byte[] key, String algorithm)
        {
            using (HMAC hmac = HMAC.Create(algorithm))
            {
                hmac.Key = key;
                return Convert.ToBase64String(hmac.ComputeHash(__StringToByte(origin)));
            }
        }

        public String GetTimeStamp()
        {
            return __GetTimeStamp();
        }

        public AuthToken RequestToken(String applicationId, String yadmId, String signedData)
        {
            return Issue(yadmId, Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
        }

        public AuthToken UpdateToken(AuthToken token)
        {
            return Issue(token.UserId, token.TokenId, token.Key);
        }

        public RequestHeader GetRequestHeader(AuthToken token)
        {
            RequestHeader retval = new RequestHeader();
            retval.UserId = token.UserId;
            retval.AuthenticationTokenIdentifier = token.TokenId;
            retval.AuthenticationTokenVerifier = token.Verifier;
            retval.AuthenticationTimestamp = __GetTimeStamp();
            retval.AuthenticationMac = __MacAlgorithmValue(token.TokenId + token.Verifier + retval.AuthenticationTimestamp, __StringToByte(token.Key), token.MacAlgorithm);
            retval.Success = true;
            return retval;
        }

        /// <summary>
        /// A token valid for an hour, with a new verifier.
        /// </summary>
        private static AuthToken Issue(String userId, String tokenId, String key)
        {
            AuthToken retval = new AuthToken();
            retval.Success = true;
            retval.UserId = userId;
            retval.ExpiredDate = DateTime.Now.AddHours(1).ToString("yyyyMMddHHmmss");
            retval.Key = key;
            retval.TokenId = tokenId;
            retval.Verifier = Guid.NewGuid().ToString("N");
            retval.MacAlgorithm = "HmacSHA256";
            return retval;
        }
    }
}
