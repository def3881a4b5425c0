#!/usr/bin/env bash
# db.sh - the local PostgreSQL database of STOR, ready to use.
#  1. Makes sure a PostgreSQL server answers on 127.0.0.1:5432: uses one that already answers (pg_isready);
#     else starts the Debian cluster on port 5432 (pg_ctlcluster, then `service postgresql start`);
#     else inits and starts a private cluster in $STOR_PGDIR (default /tmp/stor-pg) with initdb + pg_ctl.
#     As root, the server runs as the postgres user; as a normal user, as that user.
#  2. Creates role stor (password stor, LOGIN SUPERUSER) and database stor owned by it, if missing.
#  3. Applies the SQL files given as arguments, in order, with psql -v ON_ERROR_STOP=1 as stor to stor over TCP
#     127.0.0.1. (The tables, views, procedures and seed are made by the host at its start, from host.settings.xml.)
# Usage: ./db.sh [file.sql ...]      Safe to run again; the server is left running.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
HOST=127.0.0.1 PORT=5432
PGDIR="${STOR_PGDIR:-/tmp/stor-pg}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n1)"
[ -n "$PGBIN" ] || PGBIN="$(dirname "$(command -v initdb || command -v pg_ctl)")"
export PATH="$PATH:$PGBIN"

# Runs a command as the server's owner: postgres when we are root, else ourselves.
as_owner() { if [ "$(id -u)" = 0 ]; then (cd / && runuser -u postgres -- "$@"); else "$@"; fi; }
ready() { pg_isready -q -h "$HOST" -p "$PORT"; }

# 1. A server on 127.0.0.1:5432.
if ready; then
  echo "db.sh: PostgreSQL already answers on $HOST:$PORT"
else
  # The Debian cluster on port 5432, if there is one (pg_lsclusters columns: version name port ...).
  read -r VER NAME _ < <(pg_lsclusters -h 2>/dev/null | awk '$3 == 5432' | head -n1) || true
  if [ -n "${VER:-}" ]; then
    echo "db.sh: starting Debian cluster $VER/$NAME"
    pg_ctlcluster "$VER" "$NAME" start 2>&1 || service postgresql start 2>&1 || true
  fi
  if ! ready; then
    echo "db.sh: starting a private cluster in $PGDIR"
    if [ ! -f "$PGDIR/data/PG_VERSION" ]; then
      mkdir -p "$PGDIR"
      [ "$(id -u)" = 0 ] && chown postgres: "$PGDIR"
      as_owner initdb -D "$PGDIR/data" -U postgres -A trust --auth-host=scram-sha-256 -E UTF8 >/dev/null
    fi
    as_owner pg_ctl -D "$PGDIR/data" -l "$PGDIR/server.log" -w -o \
      "-c listen_addresses=$HOST -c port=$PORT -c unix_socket_directories=$PGDIR" start
  fi
  for _ in $(seq 30); do ready && break; sleep 1; done
  ready || { echo "db.sh: no PostgreSQL server answers on $HOST:$PORT" >&2; exit 1; }
fi

# 2. Role and database stor, through the first superuser connection that works.
ADMINS=("env PGPASSWORD=stor psql -h $HOST -p $PORT -U stor -d postgres"
        "psql -h $PGDIR -p $PORT -U postgres -d postgres")
if [ "$(id -u)" = 0 ]; then ADMINS+=("as_owner psql -p $PORT -d postgres")
else ADMINS+=("psql -p $PORT -U postgres -d postgres" "sudo -n -u postgres psql -p $PORT -d postgres"); fi
ADMIN=
for a in "${ADMINS[@]}"; do
  if $a -X -tAc "select 1 from pg_roles where rolname = current_user and rolsuper" 2>/dev/null </dev/null | grep -q 1; then
    ADMIN="$a"; break
  fi
done
[ -n "$ADMIN" ] || { echo "db.sh: cannot connect as a superuser to create role and database stor" >&2; exit 1; }
$ADMIN -X -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE stor' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'stor') \gexec
ALTER ROLE stor LOGIN SUPERUSER PASSWORD 'stor';
SELECT 'CREATE DATABASE stor OWNER stor' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'stor') \gexec
SQL

# 3. Schema files, as stor over TCP.
for f in "$@"; do
  if [ -f "$f" ]; then
    echo "db.sh: applying $f"
    PGPASSWORD=stor psql -X -q -v ON_ERROR_STOP=1 -h "$HOST" -p "$PORT" -U stor -d stor -f "$f"
  else
    echo "db.sh: skipping $f (not found)"
  fi
done
echo "db.sh: database stor ready on $HOST:$PORT (user stor, password stor)"
