#!/usr/bin/env bash
# Starts InverterEdge the way its user does, with the drive stand-ins beside it:
#  - builds the program and the stand-ins, lays out out/run (see layout.sh);
#  - S7 drives (stubs/S7Drive) at the loopback addresses of the shipped sheets and their copies;
#  - serial drives (stubs/SerialDrive): a G120X/G120XA on /dev/ttyUSB0 and a V20 on /dev/ttyUSB1;
#  - runs the program in out/run/app. Without a display: xvfb-run -a bash start.sh
# The stand-ins' output goes to out/run/*.log and /tmp/SerialDrive_*.log.
set -e
cd "$(dirname "$0")"
dotnet build src/InverterEdge.csproj -nologo -v q
dotnet build stubs/S7Drive -nologo -v q
bash layout.sh out/run
mono stubs/S7Drive/bin/Debug/net48/S7Drive.exe 127.0.0.11 127.0.0.12 127.0.0.21 127.0.0.22 127.0.0.31 127.0.0.32 > out/run/s7drive.log 2>&1 &
pids=$!
eval "$(bash stubs/SerialDrive/start.sh V20 /dev/ttyUSB1)"
pids="$pids $SERIAL_DRIVE_PIDS"
eval "$(bash stubs/SerialDrive/start.sh G120XA /dev/ttyUSB0)"
pids="$pids $SERIAL_DRIVE_PIDS"
trap 'kill $pids 2>/dev/null' EXIT
# The first load copies the sheets into the data folder; then they get their backslash names.
( for i in $(seq 600); do [ -e "out/run/app/C:/Siemens Drive/V20 parameter backup.xlsx" ] && break; sleep 0.2; done
  bash layout.sh out/run ) &
cd out/run/app
mono ../../../src/bin/Debug/net48/InverterEdge.exe
