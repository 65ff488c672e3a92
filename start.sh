#!/usr/bin/env bash
# Starts the backend stand-in (stubs/Api) on http://localhost:5080 and the app on
# http://localhost:5000 together; Ctrl+C stops both.
set -e
cd "$(dirname "$0")"
dotnet build stubs/Api
dotnet stubs/Api/bin/Debug/net10.0/Api.dll &
api=$!
trap 'kill $api' EXIT
dotnet run --project src
