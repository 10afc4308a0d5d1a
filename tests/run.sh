#!/usr/bin/env bash
# Builds the library, the SQL Server stand-in and the tests, then runs the tests under Mono inside Xvfb.
# Extra arguments go to xunit.console (e.g. -class Tests.BuildTests).
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
xvfb-run -a mono "${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/net48/Tests.dll -noshadow "$@"
