#!/bin/bash
# Builds the SQLite.Interop stand-in (sqlite-interop.c) as libSQLite.Interop.so
# for machines the package has no native library for.
# Usage: build-interop.sh <System.Data.SQLite.dll> <output .so>
set -e
here=$(dirname "$0")
lib=/usr/lib/$(gcc -print-multiarch)/libsqlite3.a
have=" $(nm -g --defined-only "$lib" 2>/dev/null | awk '{print $3}' | tr '\n' ' ') "
flags=()
while read -r name entry; do
  if ! grep -q "^[a-z].* \**$name(" "$here/sqlite-interop.c"; then
    name=${name%_interop}
    [[ $have == *" $name "* ]] || name=$(sed -E 's/_(none|int|log)$//; s/_uint/_int/; s/(db_config)_.*/\1/; s/_bytes$//' <<<"$name")
    [[ $have == *" $name "* ]] || continue
    flags+=("-Wl,-u,$name")
  fi
  flags+=("-Wl,--defsym,$entry=$name")
done < <(monodis --implmap "$1" | sed -nE 's/.*::([a-z0-9_]+)\(.*\((SI[0-9a-f]+) SQLite.Interop.dll\)/\1 \2/p')
echo '{ global: SI*; local: *; };' > "$2.map"
gcc -shared -fPIC -O2 -o "$2" "$here/sqlite-interop.c" "${flags[@]}" -Wl,--version-script="$2.map" "$lib" -lm -lpthread -ldl
rm "$2.map"
