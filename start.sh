#!/usr/bin/env bash
# 启动 Update：编译到 run/，用桩服务器 stubs/server 在 127.0.0.1:8765 上提供升级文件，在 run/ 里运行 mono Update.exe
set -eu
cd "$(dirname "$0")"
rm -rf run
dotnet build src/Update -o run
gcc -shared -fPIC -o run/libuser32.so stubs/user32/user32.c
cp stubs/Demo.exe run/
sed -i 's/www.baidu.com/127.0.0.1/' run/Update.exe.config
python3 -m http.server 8765 --bind 127.0.0.1 --directory stubs/server > /dev/null 2>&1 &
trap "kill $!" EXIT
cd run
if [ -n "${DISPLAY:-}" ]; then mono Update.exe; else xvfb-run -a mono Update.exe; fi
