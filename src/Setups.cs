/*
 * Holds the application's settings as one shared instance: arena address and credentials, window
 * positions and states, feature switches, and an access token with its expiry. Settings loaded
 * from the XML file are copied onto the shared instance by SetParameters. The arena password is
 * kept only in machine-scoped Windows data protection form: it is encrypted on assignment and
 * decrypted on demand by GetClearPassword. GetToken returns the cached token and asks the arena's
 * token endpoint for a new one once the stored expiry has passed.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net;

using System.IO;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Security;
using System.Windows.Controls;

namespace BrivaTec
{
    public class Setups
    {
        /// <summary>
        /// Holds the base64 of the protected bytes, never the clear text; the property below only
        /// writes here, so this field is what gets copied and decrypted.
        /// </summary>
        public string arenaPassword;

        public string ArenaURL       { get; set; }
        public string ArenaID        { get; set; }
        public string ArenaPassword
        {
            get
            {
                // Reading the property yields null, so the stored form is reached through the
                // field and the clear text through GetClearPassword.
                return null;
            }
            set
            {
                // Assigning null is ignored and keeps the current protected value.
                if (value != null)
                    arenaPassword = ProtectPassword(value);
            }
        }

        public int          UiX { get; set; }
        public int          UiY { get; set; }
        public WindowState  UiState { get; set; }

        public bool         ScoreBoardShow  { get; set; }
        public int          ScoreBoardX     { get; set; }
        public int          ScoreBoardY     { get; set; }
        public WindowState  ScoreBoardState { get; set; }

        public bool         News { get; set; }
        public bool         DemoMode { get; set; }
        public bool         ChallengeBumper { get; set; }
        public bool         AlternateUI { get; set; }

        public string       ClientID { get; set; }
        public string       ClientSecret { get; set; }

        public string       ApiKey { get; set; }

        public string       Token { get; set; }
        public DateTime     TokenExpiration { get; set; }
        
        // Access to singleton
        private static Setups instance;
        public static Setups Instance
        {
            get
            {
                // Created on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new Setups();
                }
                return instance;
            }
        }

        /// <summary>
        /// Setups constructor
        /// </summary>
        public Setups()
        {
            // Shown by default, while the other switches start false.
            ScoreBoardShow = true;
        }

        /// <summary>
        /// Set UI parameters
        /// </summary>
        /// <param name="stp">setup structure from XML file</param>
        public void SetParameters(Setups stp)
        {
            // Writes into the shared instance, not into this object, so Instance must have been
            // read before this call.
            instance.ArenaURL    = stp.ArenaURL;
            instance.ArenaID     = stp.ArenaID;
            // The setter ignores null, so this line changes nothing; the next line copies the
            // already protected string as it is, so it is not encrypted twice.
            instance.ArenaPassword = null;
            instance.arenaPassword = stp.arenaPassword;
            instance.UiX         = stp.UiX;
            instance.UiY         = stp.UiY;
            instance.UiState     = stp.UiState;
            instance.ScoreBoardX = stp.ScoreBoardX;
            instance.ScoreBoardY = stp.ScoreBoardY;
            instance.ScoreBoardState = stp.ScoreBoardState;
            instance.ScoreBoardShow = stp.ScoreBoardShow;
            instance.News        = stp.News;
            instance.AlternateUI = stp.AlternateUI;
            instance.ChallengeBumper = stp.ChallengeBumper;

            instance.ClientID = stp.ClientID;
            instance.ClientSecret = stp.ClientSecret;

            instance.ApiKey = stp.ApiKey;

            instance.Token = stp.Token;
            instance.TokenExpiration = stp.TokenExpiration;

            instance.DemoMode = stp.DemoMode;
        }

        public string GetClearPassword()
        {
            return UnprotectPassword(arenaPassword);
        }

        /// <summary>
        /// Windows data protection
        /// password can only be decrypted on the same computer
        /// </summary>
        /// <param name="clearPassword"></param>
        /// <returns></returns>
        static string ProtectPassword(string clearPassword)
        {
            // Get the bytes for the message.
            byte[] plaintextMessage = Encoding.UTF8.GetBytes(clearPassword);
            // LocalMachine scope lets any account on this computer decrypt the value, but not
            // another computer; base64 makes the bytes storable as text.
            byte[] encryptedMessage= ProtectedData.Protect(plaintextMessage, null,
                                              DataProtectionScope.LocalMachine);
            return (Convert.ToBase64String(encryptedMessage));
        }
        static string UnprotectPassword(string protectedPassword)
        {
            string rep = null;
            // Null in gives null out; a string that is not base64 throws FormatException, and data
            // protected on another computer makes Unprotect throw CryptographicException.
            if (protectedPassword != null )
            {
                byte[] encryptedMessage = Convert.FromBase64String(protectedPassword);
                // Decrypt the bytes to a string.
                byte[] dataBytes = ProtectedData.Unprotect(encryptedMessage, null, DataProtectionScope.LocalMachine);
                rep = Encoding.UTF8.GetString(dataBytes);
            }
            return(rep);

        }
        /// <summary>
        /// Get current token.
        /// Generate a new one if expired
        /// </summary>
        /// <returns>current token</returns>
        public string GetToken()
        {
            // Compares in local time; an unset expiry is DateTime.MinValue, so the first call
            // requests a token, and a failed refresh leaves the previous Token to be returned.
            if( TokenExpiration < DateTime.Now )
                GetNewToken();
            return Token;
        }
        /// <summary>
        /// Generate a new token
        /// </summary>
        public string GetNewToken()
        {
            string rep = null;

            // Sent with the default GET method, with client id, secret and API key in the query
            // string; the reply is parsed as JSON holding access_token and expires_in.
            try
            {
                // Create json request
                WebRequest req = WebRequest.Create(Setups.Instance.ArenaURL + "/oauth/v2/token?grant_type=https://arena.example/grants/api_key&client_id=" + ClientID + "&client_secret="+ ClientSecret +"&api_key=" + ApiKey);
                req.ContentType = "application/json; charset=utf-8";

                // GET response from Server
                HttpWebResponse httpRes = (HttpWebResponse)req.GetResponse();
                StreamReader sQuery = new StreamReader(httpRes.GetResponseStream());
            
                // Convert to json table 
                JObject joResult = JObject.Parse(sQuery.ReadToEnd());

                rep = (string)joResult.SelectToken("access_token");
                Token = rep;
                // Expiry is now plus expires_in seconds; for example, 3600 gives one hour from
                // this moment.
                TokenExpiration = DateTime.Now;
                TokenExpiration += TimeSpan.FromSeconds((int)joResult.SelectToken("expires_in"));
            }
            catch (Exception e)
            {
                // A network error, an error status that GetResponse throws as WebException, or
                // unparsable JSON shows one message box, using the inner exception's message when
                // there is one.
                MessageBox.Show((e.InnerException ?? e).Message);
            }
            // Null when the request failed before access_token was read.
            return (rep);
        }
    }

}
