#!/usr/bin/env bash
# Builds everything and runs all tests against the local PostgreSQL, which it starts first.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh
dotnet test PelteDor.sln
