#!/bin/bash
# Starts and stops the stand-ins for the hardware this project talks to (not part of the product):
#   stubs/run-devices.sh start DIR   device stand-in (DeviceStandIn.exe), one TFTP server per CobOS/XPort
#                                    device address (files in DIR/tftp), a socat pty pair DIR/com1 (the
#                                    program's end: RS232_PORT_PATH=DIR/com{0}) <-> DIR/com1-device (the
#                                    stand-in's boot loader; images land in DIR/received.img and .img.sdb),
#                                    the Mono registry value that points DeviceFinder at 127.0.0.1, and the
#                                    printer: Debian's cupsd (when no scheduler runs; settings in
#                                    DIR/cupsd.conf, no browsing) with the default queue PDF (cups-pdf,
#                                    files in ~/PDF) when it is missing.
#                                    Returns when everything listens; pids in DIR/*.pid, logs in DIR/*.log.
#   stubs/run-devices.sh stop DIR    ends the processes that start left in DIR.
# Builds nothing: run "dotnet build stubs/DeviceStandIn" first. Settings (environment):
#   STANDIN  the stand-in's exe (default: its Debug build output beside this script)
#   DEVICES  the stand-in's --device and --broadcast arguments (default: cobos 127.0.0.2, xport 127.0.0.3,
#            gordian 127.0.0.4, cobos 127.0.1.2; broadcasts to 127.255.255.255 and to 127.0.0.255, the
#            latter for tests that narrow the interface's subnet to 255.255.255.0)
# Loopback only: every address here is 127.x.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
STANDIN=${STANDIN:-$HERE/DeviceStandIn/bin/Debug/net48/DeviceStandIn.exe}
DEVICES=${DEVICES:-"--device cobos,127.0.0.2,00-20-4A-00-00-02,A1,5.80 --device xport,127.0.0.3,00-20-4A-00-00-03,X5,6.10 --device gordian,127.0.0.4,00-20-4A-00-00-04 --device cobos,127.0.1.2,00-20-4A-00-01-02,A2,5.80 --broadcast 127.255.255.255 --broadcast 127.0.0.255"}

usage() { echo "usage: $0 start|stop DIR" >&2; exit 2; }
[ $# -eq 2 ] || usage
DIR=$(mkdir -p "$2" && cd "$2" && pwd)

# Waits up to 15 s for a command to succeed; on failure shows the logs and stops what was started.
wait_for() {
	for i in $(seq 150); do
		if eval "$1"; then return 0; fi
		sleep 0.1
	done
	echo "run-devices.sh: timed out waiting for: $1" >&2
	tail -n 20 "$DIR"/*.log >&2 || true
	"$0" stop "$DIR"
	exit 1
}

# Points DeviceFinder.SetNetworkInterfaceFromRegistry at loopback: HKCU\Software\Lormerio\DeviceInstaller,
# NetworkInterface = 127.0.0.1, in Mono's registry files (key folders are lower case), other values kept.
write_registry() {
	local key="$HOME/.mono/registry/CurrentUser/software/lormerio/deviceinstaller"
	local value='<value name="NetworkInterface"
type="string">127.0.0.1</value>'
	mkdir -p "$key"
	if [ -f "$key/values.xml" ]; then
		awk -v value="$value" '/<value name="NetworkInterface"/ { skip = 1 }
			!skip { print } /<values>/ { print value } skip && /<\/value>/ { skip = 0 }' \
			"$key/values.xml" > "$key/values.xml.new"
		mv "$key/values.xml.new" "$key/values.xml"
	else
		printf '<values>\n%s\n</values>\n' "$value" > "$key/values.xml"
	fi
}

# True while the process runs and is one of ours (its arguments name DIR); a zombie counts as ended.
ours() {
	local state
	state=$(ps -o stat= -p "$1" 2>/dev/null) && [ "${state#Z}" = "$state" ] &&
		tr '\0' ' ' < "/proc/$1/cmdline" 2>/dev/null | grep -qF "$DIR"
}

start_one() {	# name, command...
	local name=$1
	shift
	"$@" > "$DIR/$name.log" 2>&1 < /dev/null &
	echo $! > "$DIR/$name.pid"
}

case "$1" in
start)
	[ -f "$STANDIN" ] || { echo "run-devices.sh: $STANDIN not found (dotnet build stubs/DeviceStandIn)" >&2; exit 1; }
	for pidfile in "$DIR"/*.pid; do
		[ -f "$pidfile" ] && ours "$(cat "$pidfile")" && { echo "run-devices.sh: already started in $DIR" >&2; exit 1; }
	done
	write_registry
	mkdir -p "$DIR/tftp"
	rm -f "$DIR/com1" "$DIR/com1-device" "$DIR"/*.pid

	if ! lpstat -r 2>/dev/null | grep -q "is running"; then
		sed 's/^Browsing .*/Browsing No/' /etc/cups/cupsd.conf > "$DIR/cupsd.conf"
		start_one cupsd /usr/sbin/cupsd -f -c "$DIR/cupsd.conf" -s /etc/cups/cups-files.conf
		wait_for 'lpstat -r 2>/dev/null | grep -q "is running"'
	fi
	if ! lpstat -p PDF > /dev/null 2>&1; then
		lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
		lpadmin -d PDF
	fi

	start_one socat socat pty,raw,echo=0,link="$DIR/com1" pty,raw,echo=0,link="$DIR/com1-device"
	wait_for '[ -e "$DIR/com1" ] && [ -e "$DIR/com1-device" ]'

	# One TFTP server per CobOS/XPort device address (the second field of their --device values).
	for address in $(echo "$DEVICES" | tr ' ' '\n' | grep -E '^(cobos|xport),' | cut -d, -f2); do
		case "$address" in 127.*) ;; *) echo "run-devices.sh: $address is not loopback" >&2; exit 1 ;; esac
		start_one "tftpd-$address" in.tftpd --foreground --listen --address "$address:69" --create --secure --user root "$DIR/tftp"
		wait_for "ss -lnu | grep -q ' $address:69 '"
	done

	start_one devices mono "$STANDIN" $DEVICES --serial "$DIR/com1-device" --image "$DIR/received.img"
	wait_for 'grep -q " ready$" "$DIR/devices.log" || ! ours $(cat "$DIR/devices.pid")'
	grep -q " ready$" "$DIR/devices.log" || { cat "$DIR/devices.log" >&2; "$0" stop "$DIR"; exit 1; }
	echo "run-devices.sh: started in $DIR"
	;;
stop)
	for pidfile in "$DIR"/*.pid; do
		[ -f "$pidfile" ] || continue
		pid=$(cat "$pidfile")
		if ours "$pid"; then
			kill "$pid"
			for i in $(seq 50); do ours "$pid" || break; sleep 0.1; done
			! ours "$pid" || kill -9 "$pid"
		fi
		rm -f "$pidfile"
	done
	echo "run-devices.sh: stopped in $DIR"
	;;
*)
	usage
	;;
esac
