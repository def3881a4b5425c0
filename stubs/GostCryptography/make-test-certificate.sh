#!/usr/bin/env bash
# Stand-in of GostCryptography handing on to BouncyCastle: makes a self-signed test certificate with its key as a
# PKCS#12 file, for signing through GostSignedCms.
# Usage: make-test-certificate.sh [out.pfx] [password]   (defaults: ./test-gost.pfx, "test")
#    or: make-test-certificate.sh --store   puts one with its key into the current user's store My (Mono's certmgr),
#        where SelectCertificateForm reads it (X509Store My, CurrentUser), unless the store holds one already.
# A GOST R 34.10-2012 (256-bit) key is made when openssl offers GOST (the gost engine/provider: `openssl list
# -public-key-algorithms` lists gost2012_256). Otherwise (stock OpenSSL 3 ships no GOST) it falls back to an RSA
# 2048 key: GostSignedCms then signs with SHA256withRSA instead of GOST, over the same CMS path. Not EC: under Mono
# an X509Certificate2 loads an EC key but cannot export it (MonoBtlsKey.GetBytes fails), and GostSignedCms reads
# the key through a PKCS#12 export. (A GOST key would not load in Mono's X509Certificate2 either; on .NET it needs
# a GOST CSP.)
set -euo pipefail
tmp="$(mktemp -d)"
trap 'rm -rf "$tmp"' EXIT
subj="/CN=STOR test signer/O=STOR test/C=RU"
store=
if [ "${1:-}" = --store ]; then
  if certmgr -list -c My 2>/dev/null | grep "CN=STOR test signer" >/dev/null; then echo "store My: the test certificate is there"; exit 0; fi
  store=My
  set -- "$tmp/test-gost.pfx"
fi
out="${1:-test-gost.pfx}"
pass="${2:-test}"

if openssl list -public-key-algorithms 2>/dev/null | grep -qi 'gost2012_256'; then
  openssl genpkey -algorithm gost2012_256 -pkeyopt paramset:A -out "$tmp/key.pem"
  kind="GOST R 34.10-2012 256"
else
  openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 -out "$tmp/key.pem" 2>/dev/null
  kind="RSA 2048 (no GOST in this openssl)"
fi
openssl req -new -x509 -key "$tmp/key.pem" -subj "$subj" -days 365 -out "$tmp/cert.pem"
# 3DES/SHA-1 PBE and MAC: Mono's PKCS#12 reader does not take OpenSSL 3's default AES-256/PBKDF2 form.
openssl pkcs12 -export -inkey "$tmp/key.pem" -in "$tmp/cert.pem" -name "STOR test signer" \
  -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout "pass:$pass" -out "$out"
echo "$out: $kind certificate with key, password '$pass'"
[ -z "$store" ] || certmgr -add -c -p "$pass" "$store" "$out" | tail -n1
