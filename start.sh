#!/usr/bin/env bash
# Starts STOR: makes sure PostgreSQL runs with the stor database (db.sh), builds, then runs the host (the platform stand-in) under Mono, under xvfb-run where there is no display.
set -euo pipefail
cd "$(dirname "$0")"
./db.sh
dotnet build STOR.slnx -v quiet -nologo
cd stubs/Host/bin/Debug/net48
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then exec mono Host.exe "$@"; else exec xvfb-run -a mono Host.exe "$@"; fi
