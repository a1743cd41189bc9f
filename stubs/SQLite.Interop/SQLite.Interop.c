/* 替身：代替 System.Data.SQLite 的本机库 SQLite.Interop.dll（NuGet 包只带 Windows 版）。
   只定义本项目用到的 *_interop 入口，全部交给系统的 libsqlite3；普通的 sqlite3_* 入口经链接的 libsqlite3 解析。 */
#include <string.h>
#include <sqlite3.h>

static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

static const char *with_length(const char *text, int *len)
{
    *len = text ? (int)strlen(text) : 0;
    return text;
}

int sqlite3_open_interop(const char *filename, const char *vfsName, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(filename, db, flags, vfsName);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
    return rc;
}

int sqlite3_close_interop(sqlite3 *db)
{
    return sqlite3_close_v2(db);
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len)
{
    return with_length(sqlite3_errmsg(db), len);
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nBytes, sqlite3_stmt **stmt, const char **remain, int *nRemain)
{
    int rc = sqlite3_prepare_v2(db, sql, nBytes, stmt, remain);
    *nRemain = nBytes - (int)(*remain - sql);
    return rc;
}

int sqlite3_reset_interop(sqlite3_stmt *stmt)
{
    return sqlite3_reset(stmt);
}

int sqlite3_finalize_interop(sqlite3_stmt *stmt)
{
    return sqlite3_finalize(stmt);
}

int sqlite3_changes_interop(sqlite3 *db)
{
    return sqlite3_changes(db);
}

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int index, int *len)
{
    const unsigned char *text = sqlite3_column_text(stmt, index);
    *len = sqlite3_column_bytes(stmt, index);
    return text;
}

const char *sqlite3_column_name_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_column_name(stmt, index), len);
}

const char *sqlite3_column_decltype_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_column_decltype(stmt, index), len);
}

const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_bind_parameter_name(stmt, index), len);
}
