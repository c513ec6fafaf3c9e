#!/bin/bash
# Builds and starts the program under Mono and Xvfb (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build src
cd src/bin/Debug/net48
# settings.xml's path is built with a backslash: MONO_IOMAP maps it.
export MONO_IOMAP=all
exec xvfb-run -a mono VigilGarbenia.exe
