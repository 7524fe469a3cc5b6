#!/usr/bin/env bash
# Starts, on 127.0.0.1, what the program and its tests talk to, unless it already runs: the backend
# stand-in on port 5080, and a mosquitto broker on port 18830 with the user and password that
# stubs/Backend/data.json gives out as the MQTT configuration.
set -euo pipefail
cd "$(dirname "$0")"
run=${TMPDIR:-/tmp}/aviator-services
mkdir -p "$run"
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

if ! listening 5080; then
  dotnet build Backend -nologo -v q >/dev/null
  nohup dotnet Backend/bin/Debug/net10.0/Backend.dll --urls http://127.0.0.1:5080 >"$run/backend.log" 2>&1 &
fi
if ! listening 18830; then
  rm -f "$run/passwd"
  mosquitto_passwd -c -b "$run/passwd" aviator mqtt-secret
  chmod 644 "$run/passwd"
  printf 'listener 18830 127.0.0.1\nallow_anonymous false\npassword_file %s\n' "$run/passwd" >"$run/mosquitto.conf"
  mosquitto -c "$run/mosquitto.conf" -d
fi
for port in 5080 18830; do
  for _ in $(seq 100); do listening $port && break; sleep 0.2; done
  listening $port || { echo "nothing listens on 127.0.0.1:$port; see $run" >&2; exit 1; }
done
