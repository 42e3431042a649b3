#!/usr/bin/env bash
# Starts the local PostgreSQL (Debian's cluster) and makes sure the peltedor role and database exist.
set -euo pipefail
if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main
pg_ctlcluster "$ver" main status >/dev/null 2>&1 || pg_ctlcluster "$ver" main start
until su postgres -c "psql -qAt -c 'select 1'" >/dev/null 2>&1; do sleep 1; done
su postgres -c "psql -qAt -c \"select 1 from pg_roles where rolname='peltedor'\"" | grep -q 1 \
  || su postgres -c "psql -q -c \"create role peltedor login createdb password 'peltedor'\""
su postgres -c "psql -qAt -c \"select 1 from pg_database where datname='peltedor'\"" | grep -q 1 \
  || su postgres -c "createdb -O peltedor peltedor"
