#!/bin/bash
# Builds the serial drive stand-in when missing or older than its sources: ptyshim.so (beside
# this file, from ptyshim.c) and bin/Debug/net48/SerialDrive.exe. Build output goes to stderr.
DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
if [ ! -f "$DIR/ptyshim.so" ] || [ "$DIR/ptyshim.c" -nt "$DIR/ptyshim.so" ]; then
    gcc -shared -fPIC -o "$DIR/ptyshim.so" "$DIR/ptyshim.c" -ldl >&2 || { echo "ptyshim build failed" >&2; exit 1; }
fi
EXE="$DIR/bin/Debug/net48/SerialDrive.exe"
if [ ! -f "$EXE" ] || [ "$DIR/Program.cs" -nt "$EXE" ]; then
    dotnet build "$DIR/SerialDrive.csproj" -nologo -v q >&2 || { echo "SerialDrive build failed" >&2; exit 1; }
fi
exit 0
