#!/usr/bin/env bash
# Builds the site and the tests, starts the site with what it needs from stubs/ (stubs/start.sh),
# runs the tests under Mono and ends with a line "N passed, N failed".
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
cd "$top"
dotnet build tests/zalmenex.Tests/zalmenex.Tests.csproj -nologo -v q || exit 1
# A fresh start, so that no restart from the build falls into the tests.
bash stubs/stop.sh
bash stubs/start.sh || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
results=$(mktemp)
# The password test changes the password in Web.config through the site and back; a run cut
# short in between leaves another password there, which is put back.
config=$(mktemp)
cp src/zalmenex/Web.config "$config"
MONO_IOMAP=all mono "$runner" tests/zalmenex.Tests/bin/Debug/net48/zalmenex.Tests.dll -noshadow -xml "$results"
status=$?
cmp -s "$config" src/zalmenex/Web.config || cp "$config" src/zalmenex/Web.config
rm -f "$config"
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
total = failed = skipped = 0
try:
    for a in ET.parse(sys.argv[1]).getroot().iter("assembly"):
        total += int(a.get("total", 0)); failed += int(a.get("failed", 0)) + int(a.get("errors", 0)); skipped += int(a.get("skipped", 0))
except Exception:
    pass
print("%d passed, %d failed" % (total - failed - skipped, failed) + (", %d skipped" % skipped if skipped else ""))
PY
rm -f "$results"
exit $status
