/*
 * Builds a login-page link whose userId query value is the user id enciphered with Blowfish under
 * a fixed base64 key, then base64-encoded and URL-encoded. The constructor builds the link at
 * once, so getVal and GetValAsUri only return the stored result. The static Encode and Decode are
 * inverse operations usable on their own.
 */
using System;
using System.Net;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Engines;


namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    public class UserDetailLink
    {
        private string _url;
        private string _userID;
        private string _link = "";

        private static readonly string SECRATE_KEY_FOR_USERID_GENERATION = "<BASE64_USERID_KEY_PLACEHOLDER>";


        public UserDetailLink(string url,string userID)
        {
            // The base url is joined without a separator, so it must end with a slash; CreateLink
            // swaps the <USER_ID> marker for the encoded id.
            _url = url + "pages/core/Login/Login.xhtml?userId=<USER_ID>&viewUserInfo=true";
            _userID = userID;
            CreateLink();
        }

        private void CreateLink()
        {
            string encodedUserId = Encode(_userID, SECRATE_KEY_FOR_USERID_GENERATION);

            try
            {
                // Base64 output can contain +, / and =, which would change meaning inside a query
                // string, so they are percent-escaped.
                encodedUserId = WebUtility.UrlEncode(encodedUserId);
            }
            catch (Exception)
            {
                // ignored
            }

            _link = _url.Replace("<USER_ID>", encodedUserId);
        }

        public string getVal()
        {
            return _link;
        }

        public Uri GetValAsUri()
        {
            // Throws UriFormatException if the stored link is not a valid absolute URI.
            return new Uri(_link);
        }

        public static string Encode(string data, string key)
        {
            try
            {
                // PKCS7 padding is the default and no block mode wraps the engine, so each 8-byte
                // block is enciphered alone; a 5-byte id pads to 8 bytes and yields 12 base64
                // characters.
                PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine());

                KeyParameter keyParameter = new KeyParameter(Convert.FromBase64String(key));
                cipher.Init(true, keyParameter);
                var input = Encoding.UTF8.GetBytes(data);
                var output = new byte[cipher.GetOutputSize(input.Length)];
                var length = cipher.ProcessBytes(input, 0, input.Length, output, 0);

                // GetOutputSize already sized output to the full padded length, so the whole array
                // is base64-encoded without using DoFinal's count.
                cipher.DoFinal(output, length);

                var base64output = Convert.ToBase64String(output);
                return base64output;
            }
            catch (Exception)
            {
                // Any failure, including a key that is not valid base64, yields null instead of an
                // exception.
                return null;
            }
        }

        public static string Decode(string data, string key)
        {

            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine());
            var builder = new StringBuilder();
            KeyParameter keyParameter = new KeyParameter(Convert.FromBase64String(key));
            cipher.Init(false, keyParameter);
            var input = Convert.FromBase64String(data);
            var output = new byte[cipher.GetOutputSize(input.Length)];
            var length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
            // DoFinal strips the padding and returns its byte count, so length marks where the
            // real plaintext ends inside the larger buffer.
            length += cipher.DoFinal(output, length);
            return Encoding.UTF8.GetString(output, 0, length);
        }
    }
}
