#!/usr/bin/env bash
# Starts the stand-in for SQL Server: PostgreSQL (database brims, role sa) behind the rewriting
# proxy on 127.0.0.1:1433, reached through the PostgreSQL ODBC driver registered as "SQL Server".
# Safe to run twice; returns once the stand-in answers.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)

missing=""
for p in mono-complete unixodbc odbc-postgresql postgresql; do
    dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

odbcinst -q -d -n "SQL Server" >/dev/null 2>&1 || odbcinst -i -d -f "$here/odbcinst.ini" >/dev/null

service postgresql start >/dev/null
until su postgres -c "psql -qAtc 'SELECT 1'" >/dev/null 2>&1; do sleep 1; done

password=$(sed -n 's/.*PWD=\([^;"]*\).*/\1/p' "$root/host/App.config" | head -n 1)
su postgres -c "psql -qAt" <<SQL >/dev/null
DO \$\$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'sa') THEN CREATE ROLE sa LOGIN; END IF;
END \$\$;
ALTER ROLE sa PASSWORD '$password';
SQL
su postgres -c "psql -qAtc \"SELECT 1 FROM pg_database WHERE datname = 'brims'\"" | grep -q 1 \
    || su postgres -c "createdb -O sa brims"
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD="$password" psql -q -h 127.0.0.1 -U sa -d brims -v ON_ERROR_STOP=1 \
    -f "$here/tsql.sql" -f "$root/db/Brims.sql" >/dev/null

answers() { (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; }
if ! answers; then
    dotnet build "$here/SqlServerStandIn.csproj" -nologo -v q -o "$here/bin/run" >/dev/null
    setsid nohup mono "$here/bin/run/SqlServerStandIn.exe" >"$here/standin.log" 2>&1 < /dev/null &
    for _ in $(seq 60); do answers && break; sleep 1; done
fi
answers || { echo "SQL Server stand-in did not start; see $here/standin.log" >&2; exit 1; }
echo "SQL Server stand-in answers on 127.0.0.1:1433"
