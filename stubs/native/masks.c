/* Stand-in for EpfdMasksApi.dll: see epfd_stub.h. */
#include <stdio.h>
#include <sqlite3.h>
#include "epfd_stub.h"

/* Writes the stored XML of mask (ntc_id, mask_id) to xmlPath. EPFD_EC_UNKNOWN when the
   database or the mask is missing, EPFD_EC_XML when the file cannot be written. */
int EPFD_Masks_Extract(unsigned ntcId, unsigned maskId, const char *masksDb, const char *xmlPath)
{
    sqlite3 *db;
    sqlite3_stmt *st;
    int status = EPFD_EC_UNKNOWN;
    if (sqlite3_open_v2(masksDb, &db, SQLITE_OPEN_READONLY, NULL) != SQLITE_OK) {
        sqlite3_close(db);
        return EPFD_EC_UNKNOWN;
    }
    if (sqlite3_prepare_v2(db, "SELECT mask_xml FROM masks WHERE ntc_id = ? AND mask_id = ?", -1, &st, NULL) == SQLITE_OK) {
        sqlite3_bind_int64(st, 1, ntcId);
        sqlite3_bind_int64(st, 2, maskId);
        if (sqlite3_step(st) == SQLITE_ROW && sqlite3_column_type(st, 0) != SQLITE_NULL) {
            FILE *f = fopen(xmlPath, "wb");
            status = EPFD_EC_XML;
            if (f) {
                int n = sqlite3_column_bytes(st, 0);
                if (fwrite(sqlite3_column_blob(st, 0), 1, n, f) == (size_t)n) status = EPFD_OKAY;
                if (fclose(f) != 0) status = EPFD_EC_XML;
            }
        }
        sqlite3_finalize(st);
    }
    sqlite3_close(db);
    return status;
}
