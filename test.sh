#!/bin/bash
# Builds the user32 stand-in, the program, the launcher and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/user32/libuser32.so stubs/user32/user32.c
dotnet build tests/GalaxyTests.csproj
packages="$(dotnet msbuild tests/GalaxyTests.csproj -getProperty:NuGetPackageRoot)"
LD_LIBRARY_PATH="$PWD/stubs/user32" xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/GalaxyTests.dll -parallel none -noshadow
