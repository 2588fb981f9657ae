#!/bin/bash
# Stand-in for the outside installer (the setup that carries and runs the setup helper). It builds both
# programs, lays out a setup folder as the real setup would, runs the helper's /initCheck and
# /processkill_filecopy, and leaves what the setup leaves: the registry key that Util.isCheckReg looks
# for, the dllmap beside System.Data.SQLite.dll, and placeholder files for the maker's LETS-Fujin.exe,
# LETS-Raijin.exe and SQLite.Interop.dll (SQLite itself comes from Debian's libsqlite3).
# The folders follow LocalApplicationData: $XDG_DATA_HOME, else ~/.local/share.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/LETS-App/LETS-App.csproj" -nologo -v q
dotnet build "$root/LETSAppSetup/LETSAppSetup.csproj" -nologo -v q
setup=$(mktemp -d)
cp "$root"/LETS-App/bin/Debug/net48/* "$root"/LETSAppSetup/bin/Debug/net48/* "$setup"/
for placeholder in LETS-Fujin.exe LETS-Raijin.exe SQLite.Interop.dll; do
    echo "placeholder written by stubs/setup.sh" > "$setup/$placeholder"
done
cd "$setup"
mono LETSAppSetup.exe /initCheck
mono LETSAppSetup.exe /processkill_filecopy
app="${XDG_DATA_HOME:-$HOME/.local/share}/Meldebex/LETS-FontACE/LETS-App"
cp System.Data.SQLite.dll.config "$app"/
csharp -e 'Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Meldebex\LETS-FontACE").Close();'
rm -rf "$setup"
echo "installed: $app"
