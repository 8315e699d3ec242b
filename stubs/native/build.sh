#!/usr/bin/env bash
# Builds the native stand-ins (see epfd_stub.h) into the folder given, under the file names that
# EPFD.Bridge's DllImport asks for: a backslash is part of each name off Windows.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=${1%/}
tcc -shared -o "$out/x86\\EpfdMasksApi.dll" "$here/masks.c" -lsqlite3
tcc -shared -o "$out/x86\\EpfdLimitsApi.dll" "$here/limits.c" -lsqlite3
