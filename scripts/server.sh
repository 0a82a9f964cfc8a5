#!/usr/bin/env bash
# Builds and starts the cloud stand-in server (stubs/CloudServer) in the background with the test keys and waits
# until it answers; does nothing when it already runs. HTTPS/WSS on 443, admin on http://127.0.0.1:8080/admin/.
set -euo pipefail
cd "$(dirname "$0")/.."
up() { curl -sf -o /dev/null http://127.0.0.1:8080/admin/sockets; }
up && exit 0
bash scripts/certs.sh
dotnet build stubs/CloudServer -c Release -o out/CloudServer -nologo -v q >/dev/null
setsid nohup dotnet out/CloudServer/CloudServer.dll --pfx out/certs/server.pfx --pfx-password test \
  --reseller-key "${RESELLER_KEY:-reseller-test-key}" --booking-key "${BOOKING_KEY:-booking-test-key}" \
  --scan-key "${SCAN_KEY:-scan-test-key}" >out/CloudServer.log 2>&1 < /dev/null &
echo $! > out/CloudServer.pid
for i in $(seq 1 60); do up && exit 0; sleep 0.5; done
echo "the cloud stand-in server did not start; see out/CloudServer.log" >&2
exit 1
