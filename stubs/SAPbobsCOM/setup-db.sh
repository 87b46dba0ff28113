#!/usr/bin/env bash
# Stands in for the ERP client's company setup: run as root after PostgreSQL is started
# (pg_ctlcluster 15 main start). Makes the role and the company database named by the same
# settings the data API stand-in reads (CALLAZA_DB_USER, CALLAZA_DB_PASSWORD, CALLAZA_DB_NAME;
# defaults callaza / callaza / callaza) and loads the plain schema. Running it again is harmless.
set -euo pipefail
cd "$(dirname "$0")"
user="${CALLAZA_DB_USER:-callaza}"
pass="${CALLAZA_DB_PASSWORD:-callaza}"
db="${CALLAZA_DB_NAME:-callaza}"
as_postgres() { runuser -u postgres -- "$@"; }
as_postgres psql -v ON_ERROR_STOP=1 -qtA -v u="$user" -v p="$pass" <<'SQL'
SELECT format('CREATE ROLE %I LOGIN PASSWORD %L', :'u', :'p') WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'u') \gexec
SELECT format('ALTER ROLE %I LOGIN PASSWORD %L', :'u', :'p') \gexec
SQL
if [ -z "$(as_postgres psql -qtA -c "SELECT 1 FROM pg_database WHERE datname = '${db//\'/\'\'}'")" ]; then
    as_postgres createdb -O "$user" "$db"
fi
as_postgres psql -v ON_ERROR_STOP=1 -q -d "$db" -c "SET client_min_messages = warning" -c "SET ROLE \"${user//\"/\"\"}\"" -f schema.sql
echo "company database $db ready for role $user"
