#!/bin/sh
# Stand-in for the Windows cmd.exe on Linux: only `cmd /c <file>`, which
# NortaTra.CommonFunc.runBatchCommand has runCommand start. cmd runs a file as a batch
# script only by its .bat or .cmd extension; here sh runs its lines.
case "$2" in
*.bat|*.BAT|*.cmd|*.CMD)
	exec sh "$2"
	;;
esac
echo "'$2' is not recognized as an internal or external command," >&2
exit 1
