#!/usr/bin/env bash
# Builds InverterEdge and its tests, lays out out/test (see layout.sh) and runs the tests under
# Mono and Xvfb one at a time. Ends with the line "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build tests/InverterEdge.Tests -nologo -v q
dotnet build stubs/S7Drive -nologo -v q
bash stubs/SerialDrive/build.sh
rm -rf out/test
bash layout.sh out/test
cd out/test/app
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
set +e
INVERTEREDGE_APP=$PWD LD_PRELOAD=$PWD/../../../stubs/SerialDrive/ptyshim.so xvfb-run -a -s "-screen 0 1280x800x24" \
    mono "$runner" ../../../tests/InverterEdge.Tests/bin/Debug/net48/InverterEdge.Tests.dll -parallel none -noshadow | tee ../xunit.log
set -e
total=$(grep -oE 'Total: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+')
failed=$(grep -oE 'Failed: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+')
errors=$(grep -oE 'Errors: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+')
total=${total:-0}; failed=$(( ${failed:-1} + ${errors:-0} ))
echo "$(( total - ${failed} < 0 ? 0 : total - failed )) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
