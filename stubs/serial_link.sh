#!/usr/bin/env bash
# Stand-in for the cable: a pseudo-terminal pair whose program end is /dev/ttyUSB_SPC. Its other end is
# the controller stand-in (stubs/Controller_Stub) on stdin and stdout, or the socat address given.
exec socat PTY,link=/dev/ttyUSB_SPC,raw,echo=0 "${1:-EXEC:mono $(dirname "$0")/Controller_Stub/bin/Debug/net48/Controller_Stub.exe}"
