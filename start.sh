#!/usr/bin/env bash
# Starts STOR: makes sure PostgreSQL runs with the stor database (db.sh), builds, starts the disposal registrator's stand-in, then runs the host (the platform stand-in) under Mono, under xvfb-run where there is no display.
set -euo pipefail
cd "$(dirname "$0")"
./db.sh
dotnet build STOR.slnx -v quiet -nologo
# The disposal registrator's stand-in runs beside the host and ends with it.
mono stubs/Registrator/bin/Debug/net48/Registrator.exe & trap "kill $!" EXIT
cd stubs/Host/bin/Debug/net48
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then mono Host.exe "$@"; else xvfb-run -a mono Host.exe "$@"; fi
