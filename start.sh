#!/bin/bash
# Builds and starts the program under Mono and Xvfb, with the VIGIL database and VIGIL server
# stand-ins of stubs/ (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build src
mkdir -p .local
# Mono's registry, a folder of files. The VIGIL server is looked for at DevelopmentAppPath\vigil\vigil.exe.
export MONO_REGISTRY_PATH=${MONO_REGISTRY_PATH:-$PWD/.local/registry}
key="$MONO_REGISTRY_PATH/LocalMachine/software/zenlebex/vigil dvr"
mkdir -p "$key"
echo "<values><value name=\"DevelopmentAppPath\" type=\"string\">$PWD/stubs</value></values>" > "$key/values.xml"
python3 stubs/vigildb.py .local/vigil.db &
db=$!
trap 'kill $db || true; pkill -x vigil.exe' EXIT
stubs/vigil/vigil.exe &
# settings.xml's path is built with a backslash: MONO_IOMAP maps it.
export MONO_IOMAP=all
cd src/bin/Debug/net48
xvfb-run -a mono VigilGarbenia.exe
