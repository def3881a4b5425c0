// Stand-in of the drug-marking service (МДЛП): sign-in of an accounting system's user with a signed one-time code.
using System;
using System.Linq;
using System.Net;
using System.Text;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using STOR.MarkServiceType;

namespace Mdlp
{
    public partial class Service
    {
        /// <summary>A token's life, in minutes.</summary>
        private const int TokenLifeTime = 30;

        private void AddAuthRoutes()
        {
            Add("POST", "/auth", false, Auth);
            Add("POST", "/token", false, Token);
            Add("GET", "/auth/logout", true, Logout);
        }

        /// <summary>POST /auth: the accounting system's client id and secret checked; a one-time code back, kept with the
        /// user (the thumbprint of the user's certificate) it was asked for.</summary>
        private object Auth(Call call)
        {
            var request = call.Read<RequestAuth>();
            if (!seed.accounting_systems.Any(s => s.client_id == request.client_id && s.client_secret == request.client_secret))
                throw new Refused(HttpStatusCode.Unauthorized, "Учетная система не найдена или ее секретный код неверен");
            var code = Guid.NewGuid();
            request.client_secret = null;
            store.Put("codes", code, request);
            return new ResponseAuth { code = code.ToString() };
        }

        /// <summary>POST /token: the code, used once, and its detached signature, checked with the certificate inside it,
        /// which must be the user's the code was asked for and valid now; a token with its life back (the user kept with
        /// it: the documents sent with it must be signed by that user).</summary>
        private object Token(Call call)
        {
            var request = call.Read<RequestToken>();
            var asked = store.Get<RequestAuth>("codes", request.code);
            if (asked == null)
                throw new Refused(HttpStatusCode.Unauthorized, "Код авторизации не найден или уже использован");
            store.Delete("codes", request.code);
            var signer = SignerThumbprint(request.signature, request.code.ToString());
            if (signer == null || !string.Equals(signer, asked.user_id, StringComparison.OrdinalIgnoreCase))
                throw new Refused(HttpStatusCode.Unauthorized, "Подпись кода не прошла проверку");
            var token = new ResponseToken { token = Guid.NewGuid(), time_start = DateTime.Now, life_time = TokenLifeTime };
            store.Put("tokens", token.token, token);
            store.Put("signers", token.token, asked.user_id);
            return token;
        }

        /// <summary>GET /auth/logout: ends the call's token.</summary>
        private object Logout(Call call)
        {
            store.Delete("tokens", call.Token.token);
            store.Delete("signers", call.Token.token);
            return null;
        }

        /// <summary>The thumbprint (SHA-1 of the certificate, as X509Certificate2 gives it) of a signer whose detached
        /// CMS signature of the content verifies with its certificate carried in the signature, valid now; else null.</summary>
        private static string SignerThumbprint(string signature, string content)
        {
            try
            {
                var signed = new CmsSignedData(new CmsProcessableByteArray(Encoding.UTF8.GetBytes(content)), Convert.FromBase64String(signature));
                foreach (SignerInformation signer in signed.GetSignerInfos().GetSigners())
                    foreach (X509Certificate certificate in signed.GetCertificates().EnumerateMatches(signer.SignerID))
                        if (certificate.IsValidNow && signer.Verify(certificate))
                            return Hex.ToHexString(DigestUtilities.CalculateDigest("SHA1", certificate.GetEncoded()));
            }
            catch (Exception)
            {
                // Not a CMS signature of the content: no signer.
            }
            return null;
        }
    }
}
