#!/usr/bin/env bash
# Lays out a run folder for the code's Windows paths, which stay as they are in the code:
#   DIR/app                       the working folder the program starts in
#   DIR                           its parent, holding the templates (src/Templates)
#   DIR/app/C:/Siemens Drive      the data folder, a real folder
#   DIR/app/C:\Siemens Drive      a symlink to it, for Path.Combine("C:\Siemens Drive", name)
#   DIR/app/C:\Siemens Drive\F    a symlink for each file the code names with backslashes; for
#                                 the sheets only once they are in the data folder, since Mono's
#                                 File.Exists takes a dangling link for a file and checkforFile
#                                 would then copy nothing (run it again after the first load)
#   <parent of DIR>/DIR\G120_...  the SIMOGEAR file as "<parent of the working folder>\<file>"
# Usage: layout.sh DIR
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=$(realpath -m "$1")
data='C:/Siemens Drive'
simogear=G120_Device_List_SIMOGEAR_final-20220726-v02.1.xlsx
mkdir -p "$run/app/$data"
cp "$here"/src/Templates/* "$run/"
ln -sfn "$data" "$run/app/C:\\Siemens Drive"
for f in G120_Device_List.xlsx G120XA_Device_List.xlsm V20_Device_List.xlsm S120_Device_List.xlsx \
         S210_Device_List.xlsx "G120XA parameter backup.xlsx" "V20 parameter backup.xlsx"; do
    [ -e "$run/app/$data/$f" ] && ln -sfn "$data/$f" "$run/app/C:\\Siemens Drive\\$f"
done
for f in Template.xlsx $simogear DeviceFile_G120.aml DeviceFile_G120_Log.log \
         DeviceFile_S120_01.aml DeviceFile_S120_01.log; do
    ln -sfn "$data/$f" "$run/app/C:\\Siemens Drive\\$f"
done
ln -sfn "$(basename "$run")/$simogear" "$(dirname "$run")/$(basename "$run")\\$simogear"
