#!/usr/bin/env bash
# Starts STOR: makes sure PostgreSQL runs with the stor database (db.sh), builds, puts a test certificate into the user's
# store (for signing in to marking), starts the marking service's stand-in (Mdlp.exe) and the disposal registrator's
# stand-in, then runs the host (the platform stand-in) under Mono, under xvfb-run where there is no display; the two
# stand-ins are ended when the host ends.
set -euo pipefail
cd "$(dirname "$0")"
./db.sh
dotnet build STOR.slnx -v quiet -nologo
stubs/GostCryptography/make-test-certificate.sh --store
mono stubs/Registrator/bin/Debug/net48/Registrator.exe &
registrator=$!
cd stubs/Host/bin/Debug/net48
export MONO_IOMAP=all
mono Mdlp.exe "$@" &
mdlp=$!
trap 'kill $mdlp $registrator' EXIT
if [ -n "${DISPLAY:-}" ]; then mono Host.exe "$@"; else xvfb-run -a mono Host.exe "$@"; fi
