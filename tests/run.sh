#!/usr/bin/env bash
# Builds the library, the program, the stand-ins and the tests, starts the device stand-ins on
# loopback, runs the tests under Xvfb and stops the stand-ins.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -nologo -v q stubs/DeviceStandIn
dotnet build -nologo -v q tests
devices=${DEVICES_DIR:-/tmp/lormerio-devices}
bash stubs/run-devices.sh start "$devices"
trap "bash $PWD/stubs/run-devices.sh stop $devices" EXIT
export MONO_IOMAP=all RS232_PORT_PATH="$devices/com{0}" DEVICES_DIR="$devices" TELNET_LOG="$devices/telnet-exe.log" PATH="$PWD/stubs:$PATH"
cd tests/bin/Debug/net48
xvfb-run -a mono xunit.console.exe Lormerio.Tests.dll -parallel none -noappdomain -verbose
