#!/bin/bash
# Starts the serial drive stand-in (see Program.cs): builds ptyshim.so and SerialDrive.exe when
# needed (build.sh), joins LINK to a second pty with socat, runs the stand-in on that second pty
# in the background and waits until it listens. Prints, one per line, for eval "$(bash start.sh)":
#   export SERIAL_PORT=LINK   export SERIAL_DRIVE_LOG=file with the stand-in's lines (each write)
#   export SERIAL_DRIVE_PIDS="socat-pid stand-in-pid"   export LD_PRELOAD=.../ptyshim.so
# Whatever opens LINK with Mono's SerialPort needs that LD_PRELOAD. Stop: kill $SERIAL_DRIVE_PIDS
# (socat then removes LINK). One stand-in is one drive of one series; for both series start two,
# e.g. start.sh G120XA /dev/ttyUSB0 and start.sh V20 /dev/ttyUSB1.
# Usage: start.sh [G120XA|V20] [LINK]     (default G120XA /dev/ttyUSB0, a name Mono lists)
SERIES="${1:-G120XA}"
LINK="${2:-/dev/ttyUSB0}"
DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
SHIM="$DIR/ptyshim.so"
EXE="$DIR/bin/Debug/net48/SerialDrive.exe"
NAME="$(basename "$LINK")"
PEER="/tmp/SerialDrive_$NAME.pty"
LOG="/tmp/SerialDrive_$NAME.log"

bash "$DIR/build.sh" || exit 1
[ -L "$LINK" ] && rm -f "$LINK"
[ -L "$PEER" ] && rm -f "$PEER"
socat "pty,raw,echo=0,link=$LINK" "pty,raw,echo=0,link=$PEER" </dev/null >/dev/null 2>&1 &
SOCAT_PID=$!
for i in $(seq 50); do [ -e "$LINK" ] && [ -e "$PEER" ] && break; sleep 0.1; done
LD_PRELOAD="$SHIM" mono "$EXE" "$PEER" "$SERIES" </dev/null >"$LOG" 2>&1 &
DRIVE_PID=$!
for i in $(seq 100); do grep -q '^SerialDrive' "$LOG" 2>/dev/null && break; sleep 0.1; done
grep -q '^SerialDrive' "$LOG" || { echo "SerialDrive did not start, see $LOG" >&2; kill $DRIVE_PID $SOCAT_PID 2>/dev/null; exit 1; }

echo "export SERIAL_PORT=$LINK"
echo "export SERIAL_DRIVE_LOG=$LOG"
echo "export SERIAL_DRIVE_PIDS=\"$SOCAT_PID $DRIVE_PID\""
echo "export LD_PRELOAD=$SHIM"
