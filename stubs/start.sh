#!/usr/bin/env bash
# Makes the database side ready on this machine (run as root): PostgreSQL with a fresh
# "photoalbum" database loaded from db/*.sql, and the SQL Server stand-in (stubs/SqlServer)
# listening on 127.0.0.1:${PA_SQL_PORT:-1433} in the background. Safe to run again.
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
SQL_PORT="${PA_SQL_PORT:-1433}"
PG_DB=photoalbum PG_USER=photoalbum PG_PASSWORD=photoalbum
PID_FILE="/tmp/pa-sqlserver-standin-$SQL_PORT.pid"
LOG_FILE="/tmp/pa-sqlserver-standin-$SQL_PORT.log"

# 1. PostgreSQL: install, start the cluster.
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1 || ! command -v pg_lsclusters >/dev/null; then
    echo "start.sh: installing postgresql" >&2
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
if [ -z "$(pg_lsclusters -h)" ]; then
    pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main >/dev/null
fi
read -r PG_VER PG_NAME PG_PORT PG_STATUS _ < <(pg_lsclusters -h | head -1)
if [[ "$PG_STATUS" != online* ]]; then
    pg_ctlcluster "$PG_VER" "$PG_NAME" start
fi
pgsu() { runuser -u postgres -- psql -p "$PG_PORT" -X -q -v ON_ERROR_STOP=1 "$@"; }

# 2. Stop a stand-in started earlier (it holds connections to the database).
if [ -f "$PID_FILE" ]; then
    OLD_PID="$(cat "$PID_FILE")"
    if kill -0 "$OLD_PID" 2>/dev/null; then
        kill "$OLD_PID"
        for _ in $(seq 50); do kill -0 "$OLD_PID" 2>/dev/null || break; sleep 0.1; done
    fi
    rm -f "$PID_FILE"
fi

# 3. Role with a password (the stand-in connects over 127.0.0.1), fresh database, db/*.sql.
pgsu -d postgres <<SQL
SET client_min_messages = warning;
DO \$\$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$PG_USER') THEN CREATE ROLE $PG_USER; END IF;
END \$\$;
ALTER ROLE $PG_USER LOGIN PASSWORD '$PG_PASSWORD';
DROP DATABASE IF EXISTS $PG_DB WITH (FORCE);
CREATE DATABASE $PG_DB OWNER $PG_USER ENCODING 'UTF8' TEMPLATE template0;
SQL
SQL_FILES=()
if [ -d "$ROOT/db" ]; then
    while IFS= read -r -d '' f; do SQL_FILES+=("$f"); done < <(find "$ROOT/db" -maxdepth 1 -name '*.sql' -print0 | LC_ALL=C sort -z)
fi
for f in "${SQL_FILES[@]}"; do
    echo "start.sh: loading ${f#"$ROOT"/}" >&2
    PGPASSWORD="$PG_PASSWORD" psql -h 127.0.0.1 -p "$PG_PORT" -U "$PG_USER" -d "$PG_DB" -X -q -v ON_ERROR_STOP=1 -f "$f" >/dev/null
done

# 4. Build and start the stand-in, wait until it accepts connections.
PROJ="$ROOT/stubs/SqlServer"
if ! dotnet build "$PROJ/SqlServerStandIn.csproj" -c Release -nologo -v q >/tmp/pa-sqlserver-standin-build.log 2>&1; then
    cat /tmp/pa-sqlserver-standin-build.log >&2
    exit 1
fi
if (exec 3<>"/dev/tcp/127.0.0.1/$SQL_PORT") 2>/dev/null; then
    echo "start.sh: port $SQL_PORT is already taken by another process" >&2
    exit 1
fi
export PA_PG_CONNECTION="Host=127.0.0.1;Port=$PG_PORT;Database=$PG_DB;Username=$PG_USER;Password=$PG_PASSWORD"
nohup dotnet "$PROJ/bin/Release/net10.0/SqlServerStandIn.dll" "$SQL_PORT" >"$LOG_FILE" 2>&1 </dev/null &
echo $! >"$PID_FILE"
for _ in $(seq 150); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$SQL_PORT") 2>/dev/null; then
        echo "start.sh: SQL Server stand-in listening on 127.0.0.1:$SQL_PORT (log $LOG_FILE)" >&2
        exit 0
    fi
    kill -0 "$(cat "$PID_FILE")" 2>/dev/null || break
    sleep 0.2
done
echo "start.sh: the stand-in did not start; its log:" >&2
cat "$LOG_FILE" >&2
exit 1
