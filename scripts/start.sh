#!/usr/bin/env bash
# Starts the local PostgreSQL, the stand-in for the sign-in providers and Telegram (stubs/) on
# 127.0.0.1:5090, and the server on http://127.0.0.1:5080/peltedor/ (Development settings).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh
dotnet build PelteDor.sln -v q -nologo
mkdir -p logs
# Telegram goes to the stand-in: a test bot token, the business chat and the system (error) chat.
export Telegram__ApiBaseUrl=http://127.0.0.1:5090 Telegram__BotToken=123456:local-test-token \
  Telegram__ChatId=-1001 Telegram__SystemChatId=-1002
dotnet stubs/PelteDor.Stubs/bin/Debug/net10.0/PelteDor.Stubs.dll --urls http://127.0.0.1:5090 \
  --Telegram:BotToken="$Telegram__BotToken" --Telegram:LogFile="$PWD/logs/telegram-stub.jsonl" > logs/stub.log 2>&1 &
stub=$!
trap 'kill $stub 2>/dev/null || true' EXIT
# Each sign-in provider points at the stand-in, with a local client id and secret.
stub_url=http://127.0.0.1:5090
for provider in Google Naver Kakao; do
  lower=${provider,,}
  export Authentication__${provider}__ClientId=local-$lower Authentication__${provider}__ClientSecret=local-$lower-secret \
    Authentication__${provider}__AuthorizationEndpoint=$stub_url/$lower/authorize Authentication__${provider}__TokenEndpoint=$stub_url/$lower/token
done
export Authentication__Google__UserInformationEndpoint=$stub_url/google/userinfo \
  Authentication__Naver__UserInformationEndpoint=$stub_url/naver/me Authentication__Kakao__UserInformationEndpoint=$stub_url/kakao/me
cd src/PelteDor.Web
ASPNETCORE_ENVIRONMENT=Development dotnet run --no-build --project PelteDor.Web.csproj --urls http://127.0.0.1:5080
