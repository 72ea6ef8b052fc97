#!/usr/bin/env bash
# Starts runUploader (or, with the argument quaviVel, the uploader alone) the way a user does:
# builds if needed, starts the stand-ins, runs the program under Mono, and stops the stand-ins
# once it and the uploader it launched have ended.
set -u
cd "$(dirname "$0")"
program=${1:-runUploader}
export MONO_IOMAP=all
for project in runUploader/runUploader.csproj quaviVel/quaviVel.csproj stubs/spuploaderws/spuploaderws.csproj; do
    dotnet build -nologo -v q "$project" >/dev/null || exit 1
done

mono stubs/spuploaderws/bin/spuploaderws.exe 8765 >/dev/null &
standins=$!
if [ "$program" = runUploader ]; then
    python3 -m http.server 8766 --bind 127.0.0.1 --directory stubs/updatesite >/dev/null 2>&1 &
    standins="$standins $!"
fi
trap 'kill $standins 2>/dev/null' EXIT
sleep 1

mono "bin/$program.exe"
while pgrep -f 'quaviVel\.exe' >/dev/null; do sleep 1; done
