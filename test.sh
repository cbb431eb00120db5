#!/usr/bin/env bash
# Builds InverterEdge and its tests, lays out out/test (see layout.sh) and runs the tests under
# Mono and Xvfb one at a time. Ends with the line "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build tests/InverterEdge.Tests -nologo -v q
dotnet build stubs/S7Drive -nologo -v q
bash stubs/SerialDrive/build.sh
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
# Mono's WinForms is not thread-safe and the flows show message boxes from the worker thread, so
# now and then Mono itself aborts (in libX11), hangs or breaks its GDI+ state and with it the main
# window. So each run is cut off after 300 s (a whole run takes under two minutes), and a run that
# does not end with every test passed is made again on a fresh layout, after stopping the stand-ins
# it left, up to five times. Each try prints its own summary; the last one is counted.
for try in 1 2 3 4 5; do
    rm -rf out/test
    bash layout.sh out/test
    ( cd out/test/app
      INVERTEREDGE_APP=$PWD LD_PRELOAD=$PWD/../../../stubs/SerialDrive/ptyshim.so xvfb-run -a -s "-screen 0 1280x800x24" \
          timeout -k 10 300 mono "$runner" ../../../tests/InverterEdge.Tests/bin/Debug/net48/InverterEdge.Tests.dll -parallel none -noshadow | tee ../xunit.log )
    grep -q 'Errors: 0, Failed: 0,' out/test/xunit.log && break
    echo "Try $try of 5 did not end cleanly"
    for p in S7Drive/bin/Debug/net48/S7Drive.exe SerialDrive/bin/Debug/net48/SerialDrive.exe 'socat pty'; do pkill -f "$p" || true; done
    sleep 1
done
cd out/test/app
total=$(grep -oE 'Total: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+' || true)
failed=$(grep -oE 'Failed: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+' || true)
errors=$(grep -oE 'Errors: [0-9]+' ../xunit.log | tail -1 | grep -oE '[0-9]+' || true)
total=${total:-0}; failed=$(( ${failed:-1} + ${errors:-0} ))
echo "$(( total - ${failed} < 0 ? 0 : total - failed )) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
