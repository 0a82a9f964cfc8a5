#!/usr/bin/env bash
# Installs what is needed, starts the cloud stand-in server, builds every part and runs the tests (under Xvfb).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
bash scripts/server.sh
dotnet build Ixnomex.CloudPrinter.sln -v q -nologo
xvfb-run -a dotnet test tests/Ixnomex.Tests.csproj --no-build -nologo --blame-hang-timeout 5m --blame-hang-dump-type none
