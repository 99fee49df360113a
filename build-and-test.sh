#!/usr/bin/env bash
# Builds every project of the solution and runs all tests on Mono under Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Welvidor.slnx -c Release -nologo -v q
RUNNER="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
timeout 900 xvfb-run -a mono "$RUNNER" tests/bin/Release/Tests.dll -parallel none
