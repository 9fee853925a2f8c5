#!/usr/bin/env bash
# 编译并运行全部测试：mono 下的 xunit 控制台（net472），虚拟显示器 xvfb-run
set -eu
cd "$(dirname "$0")"
dotnet build tests/Update.Tests
out=tests/Update.Tests/bin/Debug/net48
gcc -shared -fPIC -o $out/libuser32.so stubs/user32/user32.c
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" $out/Update.Tests.dll -noshadow
