// Stand-in of GostCryptography (third-party library) handing the work on to BouncyCastle: CMS/PKCS#7 signatures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using BcX509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace GostCryptography.Pkcs
{
    /// <summary>
    /// CMS SignedData over the given content, signed with the key of the CmsSigner's certificate by BouncyCastle:
    /// GOST R 34.10-2012 (256/512) with GOST R 34.11-2012, or GOST R 34.10-2001 with GOST R 34.11-94, by the key's
    /// algorithm. A non-GOST key (EC/RSA test certificates) is signed with SHA-256 ECDSA/RSA instead.
    /// </summary>
    public class GostSignedCms
    {
        private readonly ContentInfo _contentInfo;
        private readonly bool _detached;
        private byte[] _encoded;

        public GostSignedCms(ContentInfo contentInfo, bool detached)
        {
            _contentInfo = contentInfo ?? throw new ArgumentNullException(nameof(contentInfo));
            _detached = detached;
        }

        /// <summary>Signs the content. <paramref name="silent"/> is accepted for the original's signature; no UI is shown either way.</summary>
        public void ComputeSignature(CmsSigner signer, bool silent)
        {
            if (signer == null) throw new ArgumentNullException(nameof(signer));
            if (signer.Certificate == null) throw new CryptographicException("CmsSigner has no certificate.");

            AsymmetricKeyParameter key;
            BcX509Certificate certificate;
            ReadKeyAndCertificate(signer.Certificate, out key, out certificate);

            // Each call builds a new message and replaces any earlier one, and it adds only the
            // signer's own certificate. .NET's SignedCms instead adds one more signer per call and
            // includes the chain according to signer.IncludeOption. This stub reads neither
            // IncludeOption nor DigestAlgorithm nor SignedAttributes.
            var generator = new CmsSignedDataGenerator();
            generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder()
                .Build(new Asn1SignatureFactory(SignatureAlgorithm(key), key), certificate));
            generator.AddCertificates(CollectionUtilities.CreateStore(new List<BcX509Certificate> { certificate }));

            CmsSignedData signed = generator.Generate(Content(), !_detached);
            _encoded = signed.GetEncoded();
        }

        /// <summary>Verifies every signature; unless <paramref name="verifySignatureOnly"/>, also the signers' certificate validity periods.</summary>
        public void CheckSignature(bool verifySignatureOnly)
        {
            if (_encoded == null) throw new CryptographicException("The CMS message is not signed.");
            CmsSignedData signed = _detached ? new CmsSignedData(Content(), _encoded) : new CmsSignedData(_encoded);
            var certificates = signed.GetCertificates();
            int count = 0;
            foreach (SignerInformation info in signed.GetSignerInfos().GetSigners())
            {
                BcX509Certificate certificate = null;
                foreach (BcX509Certificate c in certificates.EnumerateMatches(info.SignerID)) { certificate = c; break; }
                if (certificate == null) throw new CryptographicException("The signer's certificate was not found.");
                if (!info.Verify(certificate)) throw new CryptographicException("The signature is not valid.");
                // Only the validity period is checked here. SignedCms, when verifySignatureOnly is
                // false, also builds and validates the certificate chain and checks the
                // certificate's key usage.
                if (!verifySignatureOnly && !certificate.IsValidNow) throw new CryptographicException("The signer's certificate is not valid now.");
                count++;
            }
            if (count == 0) throw new CryptographicException("The CMS message has no signers.");
        }

        /// <summary>DER encoding of the CMS SignedData (ContentInfo) message.</summary>
        public byte[] Encode()
        {
            if (_encoded == null) throw new InvalidOperationException("The CMS message is not signed.");
            return (byte[])_encoded.Clone();
        }

        private CmsProcessableByteArray Content()
        {
            return new CmsProcessableByteArray(new DerObjectIdentifier(_contentInfo.ContentType.Value), _contentInfo.Content);
        }

        /// <summary>The private key goes to BouncyCastle through a PKCS#12 export of the certificate with its key.</summary>
        private static void ReadKeyAndCertificate(X509Certificate2 cert, out AsymmetricKeyParameter key, out BcX509Certificate certificate)
        {
            if (!cert.HasPrivateKey) throw new CryptographicException("The certificate has no private key.");
            const string password = "GostCryptography";
            byte[] pfx;
            try
            {
                // The library signs through the key's cryptographic provider. This stub instead
                // needs a key that can be exported as PKCS#12, so a non-exportable key fails here.
                pfx = cert.Export(X509ContentType.Pkcs12, password);
            }
            catch (Exception e)
            {
                throw new CryptographicException("The certificate's private key cannot be exported as PKCS#12: " + e.Message, e);
            }

            var store = new Pkcs12StoreBuilder().Build();
            store.Load(new MemoryStream(pfx), password.ToCharArray());
            foreach (string alias in store.Aliases)
            {
                if (!store.IsKeyEntry(alias)) continue;
                key = store.GetKey(alias).Key;
                certificate = store.GetCertificate(alias)?.Certificate ?? new X509CertificateParser().ReadCertificate(cert.RawData);
                return;
            }
            throw new CryptographicException("The certificate's PKCS#12 export holds no private key.");
        }

        private static string SignatureAlgorithm(AsymmetricKeyParameter key)
        {
            string oid = PrivateKeyInfoFactory.CreatePrivateKeyInfo(key).PrivateKeyAlgorithm.Algorithm.Id;
            switch (oid)
            {
                case "1.2.643.7.1.1.1.1": return "GOST3411-2012-256WITHECGOST3410-2012-256";
                case "1.2.643.7.1.1.1.2": return "GOST3411-2012-512WITHECGOST3410-2012-512";
                case "1.2.643.2.2.19": return "GOST3411WITHECGOST3410";
            }
            if (key is ECPrivateKeyParameters) return "SHA256WITHECDSA";
            if (key is RsaKeyParameters) return "SHA256WITHRSA";
            throw new CryptographicException("Unsupported signing key algorithm: " + oid);
        }
    }
}
