#!/usr/bin/env bash
# Makes a local CA (trusted by the system and by Mono) and a server certificate for the cloud stand-in server in
# out/certs, and maps the host names the code uses to 127.0.0.1 in /etc/hosts. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")/.."
hosts="www.resellerportal.example scanapi.obsaren.dk booking.localtest"
dir=out/certs
mkdir -p "$dir"
if [ ! -f "$dir/ca.crt" ]; then
  # A name of its own for each CA: Mono's store files certificates by subject hash, and when a CA of the same name
  # replaces another, update-ca-certificates leaves Mono with neither.
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Cloud stand-in test CA $(date +%s%N)" \
    -keyout "$dir/ca.key" -out "$dir/ca.crt" 2>/dev/null
  rm -f "$dir/server.pfx"
fi
if [ ! -f "$dir/server.pfx" ]; then
  san="DNS:localhost,IP:127.0.0.1$(printf ',DNS:%s' $hosts)"
  openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout "$dir/server.key" -out "$dir/server.csr" 2>/dev/null
  openssl x509 -req -in "$dir/server.csr" -CA "$dir/ca.crt" -CAkey "$dir/ca.key" -CAcreateserial -days 3650 \
    -extfile <(printf 'subjectAltName=%s\nextendedKeyUsage=serverAuth\n' "$san") -out "$dir/server.crt" 2>/dev/null
  openssl pkcs12 -export -in "$dir/server.crt" -inkey "$dir/server.key" -passout pass:test -out "$dir/server.pfx"
fi
# update-ca-certificates also runs the mono-keystore hook (package ca-certificates-mono), which syncs Mono's store.
if ! cmp -s "$dir/ca.crt" /usr/local/share/ca-certificates/cloud-standin-ca.crt; then
  cp "$dir/ca.crt" /usr/local/share/ca-certificates/cloud-standin-ca.crt
  update-ca-certificates >/dev/null 2>&1
fi
for h in $hosts; do
  grep -qE "^127\.0\.0\.1[[:space:]].*\b$h\b" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
