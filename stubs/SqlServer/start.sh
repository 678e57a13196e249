#!/bin/bash
# Starts the stand-in for SQL Server: PostgreSQL (the local cluster, 127.0.0.1:5432), the login role
# eapuser/eappass, and the TDS stand-in on 127.0.0.1:${WELDARIA_TDS_PORT:-14330}; then loads the databases
# EAPDB_System, EAPDB_Weldaria_0000100 and EAPDB_User afresh from Weldaria.Common.Object/Database/*.sql.
# Idempotent: an earlier stand-in of ours is stopped first. "start.sh stop" only stops it. Needs root.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
DBDIR=$HERE/../../Weldaria.Common.Object/Database
PORT=${WELDARIA_TDS_PORT:-14330}
DATA=${WELDARIA_TDS_DATA:-/tmp/weldaria-sqlserver}
mkdir -p "$DATA"
if [ -s "$DATA/standin.pid" ]; then
  PID=$(cat "$DATA/standin.pid")
  if grep -q SqlServerStandIn "/proc/$PID/cmdline" 2>/dev/null && kill "$PID" 2>/dev/null; then
    for i in $(seq 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.1; done
  fi
  rm -f "$DATA/standin.pid"
fi
[ "$1" = stop ] && exit 0

if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -q >/dev/null
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql >/dev/null
fi
VER=$(ls /etc/postgresql | sort -n | tail -1)
HBA=/etc/postgresql/$VER/main/pg_hba.conf
# A server that is still being stopped when this starts (or a pid file left by one) may look as if it ran
# to "pg_ctlcluster status"; pg_lsclusters looks for the server process itself.
online() { pg_lsclusters -h "$VER" main | grep -qw online; }
if ! grep -Eq '^host\s+all\s+all\s+127\.0\.0\.1/32\s+(md5|scram-sha-256)' "$HBA"; then
  echo "host all all 127.0.0.1/32 scram-sha-256" >> "$HBA"
  online && { pg_ctlcluster "$VER" main reload || true; }
fi
# Until it answers, the cluster is started again whenever no server process runs.
PSQL="runuser -u postgres -- psql -q -v ON_ERROR_STOP=1"
for i in $(seq 150); do
  $PSQL -c "SELECT 1" >/dev/null 2>&1 && break
  online || pg_ctlcluster "$VER" main start >/dev/null || true
  sleep 0.2
done
$PSQL -c "DO \$\$BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'eapuser') THEN CREATE ROLE eapuser; END IF; END\$\$;" \
      -c "ALTER ROLE eapuser LOGIN CREATEDB PASSWORD 'eappass';"

dotnet build "$HERE/SqlServerStandIn.csproj" -c Release -nologo -v q >"$DATA/build.log" 2>&1 || { cat "$DATA/build.log"; exit 1; }
DLL=$HERE/bin/Release/net10.0/SqlServerStandIn.dll

export WELDARIA_PG_USER=eapuser WELDARIA_PG_PASSWORD=eappass
for DB in EAPDB_System EAPDB_Weldaria_0000100 EAPDB_User; do
  runuser -u postgres -- env PGOPTIONS="-c client_min_messages=warning" dropdb --if-exists --force "$DB"
  dotnet "$DLL" --load "$DB" "$DBDIR/$DB.sql"
done
PGPASSWORD=eappass psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U eapuser -d EAPDB_User -f "$HERE/usp_SequenceList.sql"

WELDARIA_TDS_PORT=$PORT nohup dotnet "$DLL" >"$DATA/standin.log" 2>&1 &
PID=$!
echo $PID > "$DATA/standin.pid"
for i in $(seq 100); do
  kill -0 "$PID" 2>/dev/null || break
  (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && exit 0
  sleep 0.1
done
echo "the SQL Server stand-in did not answer on 127.0.0.1:$PORT (log: $DATA/standin.log)" >&2; exit 1
