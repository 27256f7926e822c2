#!/usr/bin/env bash
# Builds the example host and runs it under Mono in fresh folders, one process a check.
set -u
cd "$(dirname "$0")/.."
dotnet build example/Host.csproj -nologo -v q || exit 1
out=example/bin/Debug/net48
proxy=03adbe57cc094eedba2c451bf848cf42_Proxy.dll
expected=$(for m in GetLogicalNames GetInputParameters GetOutputParameters Draw; do echo "$m RStO12_Tafel_4_Zeile_2_V2020_1 03adbe57cc094eedba2c451bf848cf42 13.0.1361.0"; done)
passed=0 failed=0
check() { if [ "$2" = 0 ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi; }
tmp=$(mktemp -d); trap 'rm -rf "$tmp"' EXIT
# A fresh copy of the host's folder without a proxy dll; fresh also runs it once so that the proxy is there.
copy() { dir=$(mktemp -d -p "$tmp"); cp -r "$out"/. "$dir"; rm -f "$dir/$proxy"*; }
fresh() { copy; (cd "$dir" && mono Host.exe >/dev/null 2>&1); }
run() { (cd "$dir" && mono Host.exe 2>"$dir/stderr"); }
# Dates the template relative to the proxy dll, e.g. '-1 hour'.
date_template() { touch -r "$dir/$proxy" -d "$1" "$dir/ProxyDllTemplate.tpl"; }

copy
got=$(run); code=$?
[ "$got" = "$expected" ] && [ $code = 0 ] && [ -f "$dir/$proxy" ]; check "first run builds the proxy and prints the four lines" $?

fresh; sed -i 's/Print("Draw")/Print("Drawn")/' "$dir/ProxyDllTemplate.tpl"; date_template '-1 hour'
[ "$(run)" = "$expected" ]; check "an older template keeps the proxy" $?

fresh; sed -i 's/Print("Draw")/Print("Drawn")/' "$dir/ProxyDllTemplate.tpl"; date_template '+1 hour'
[ "$(run)" = "${expected/Draw /Drawn }" ]; check "a newer template rebuilds the proxy" $?

fresh; echo 'not C#' >> "$dir/ProxyDllTemplate.tpl"; date_template '+1 hour'
run >/dev/null; code=$?
[ $code != 0 ] && grep -q 'Failed to compile assembly from source!' "$dir/stderr"; check "a template that does not compile fails the host" $?

fresh; rm "$dir/ProxyDllTemplate.tpl"
got=$(run); code=$?
[ "$got" = "$expected" ] && [ $code = 0 ]; check "with no template the existing proxy is loaded" $?

echo "$passed passed, $failed failed"
[ $failed = 0 ]
