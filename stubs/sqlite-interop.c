/* Stand-in for the native half of System.Data.SQLite (SQLite.Interop), which its
   package ships for linux-x64 only. build-interop.sh links this file with Debian's
   libsqlite3 and exports every entry point under the name the managed dll calls. */
#include <string.h>
#include <sqlite3.h>

static void last_rows_affected(sqlite3_context *c, int n, sqlite3_value **v)
{
    sqlite3_result_int(c, sqlite3_changes(sqlite3_context_db_handle(c)));
}

int sqlite3_open_interop(const char *file, const char *vfs, int flags, int ext, sqlite3 **db)
{
    int rc = sqlite3_open_v2(file, db, flags, vfs);
    if (rc == SQLITE_OK)
        sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
    return rc;
}

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int n, sqlite3_stmt **stmt, const char **tail, int *len)
{
    int rc = sqlite3_prepare_v2(db, sql, n, stmt, tail);
    *len = *tail ? (int)strlen(*tail) : 0;
    return rc;
}

static const char *measured(const char *s, int *len)
{
    *len = s ? (int)strlen(s) : 0;
    return s;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len) { return measured(sqlite3_errmsg(db), len); }
const char *sqlite3_column_name_interop(sqlite3_stmt *s, int i, int *len) { return measured(sqlite3_column_name(s, i), len); }
const char *sqlite3_column_decltype_interop(sqlite3_stmt *s, int i, int *len) { return measured(sqlite3_column_decltype(s, i), len); }
const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *s, int i, int *len) { return measured(sqlite3_bind_parameter_name(s, i), len); }

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *s, int i, int *len)
{
    const unsigned char *t = sqlite3_column_text(s, i);
    *len = sqlite3_column_bytes(s, i);
    return t;
}
