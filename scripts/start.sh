#!/usr/bin/env bash
# Installs what is needed, starts the cloud stand-in server, builds the program and starts it (under Xvfb when there is no display).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/server.sh
dotnet build Ixnomex.CloudPrinter/Ixnomex.CloudPrinter.csproj -v q -nologo
cd Ixnomex.CloudPrinter/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then exec mono Ixnomex.CloudPrinter.exe; fi
exec xvfb-run -a -s "-screen 0 1280x900x24" mono Ixnomex.CloudPrinter.exe
