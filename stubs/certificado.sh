#!/usr/bin/env bash
# Stand-in of the doctor's certificate token, which this machine lacks: makes a self-signed test
# certificate with OpenSSL and installs it, with its private key, in Mono's store of the current
# user (CurrentUser\My), trusted so that the program lists it among the valid ones.
set -euo pipefail
SUBJECT="/CN=Medico Teste Selbevan/O=Selbevan"
if certmgr -list -c My | grep "Medico Teste Selbevan" > /dev/null; then exit 0; fi
cd "$(mktemp -d)"
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "$SUBJECT" -keyout chave.pem -out cert.pem
openssl pkcs12 -export -inkey chave.pem -in cert.pem -out cert.pfx -passout pass:selbevan \
    -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
certmgr -add -c -p selbevan My cert.pfx
cert-sync --user cert.pem
