/* Stand-in for EpfdLimitsApi.dll: see epfd_stub.h. */
#include <stdlib.h>
#include <string.h>
#include <sqlite3.h>
#include "epfd_stub.h"

typedef struct {
    double epfd, time_percent, adjust_fact, rf_beam_wdth, rf_diam, es_long_min, es_long_max,
        es_lat_min, es_lat_max, es_min_gain, es_min_elev, gso_bss_long, gso_max_inclin,
        ngso_min_alt, ngso_max_alt, es_G2T_min, es_emi_bdwidth_min;
} StEpfdLimits;

typedef struct { unsigned array_size; StEpfdLimits *epfdLimits; } StEpfdLimitsArray;

typedef struct {
    char ref_rr[51], rule_type[51];
    unsigned valid_from, valid_to, mask_id, mask_argmt;
    double freq_min, freq_max;
    char rr_region[4], rr_service[6], link_direction[5];
    double rf_diam, rf_band_wdth;
    char rf_pattern[13], rf_pattern_rr[51];
} StEpfdExamsInfo;

typedef struct { StEpfdExamsInfo examsInfo; StEpfdLimitsArray limits; } StEpfdExams;

typedef struct { char service[6]; } EpfdServiceCode;

static sqlite3 *limitsDb;
/* The last answer stays owned here until the next call or the close. */
static StEpfdExams *answer;
static int answerCount;

static void release(void)
{
    int i;
    for (i = 0; i < answerCount; i++) free(answer[i].limits.epfdLimits);
    free(answer);
    answer = NULL;
    answerCount = 0;
}

int EPFD_Limits_OpenConnectionToDb(const char *path)
{
    if (limitsDb) return EPFD_OKAY;
    if (sqlite3_open_v2(path, &limitsDb, SQLITE_OPEN_READONLY, NULL) != SQLITE_OK) {
        sqlite3_close(limitsDb);
        limitsDb = NULL;
        return EPFD_EC_UNKNOWN;
    }
    return EPFD_OKAY;
}

int EPFD_Limits_CloseConnectionToDb(void)
{
    release();
    sqlite3_close(limitsDb);
    limitsDb = NULL;
    return EPFD_OKAY;
}

static void text(char *dst, size_t size, sqlite3_stmt *st, int col)
{
    const unsigned char *s = sqlite3_column_text(st, col);
    strncpy(dst, s ? (const char *)s : "", size - 1);
    dst[size - 1] = 0;
}

/* The examinations of the given type, link direction and service whose band overlaps the
   assignment (freqAssgn MHz, freqBandwdth kHz) and that are in force at the date of receipt
   (yyyymmdd), each with its limit points that apply at the operating height (km). */
int EPFD_Limits_Extract_By_Examination(int examType, int link, EpfdServiceCode serv,
    double freqAssgn, double freqBandwdth, double opHeight, unsigned dateOfReceipt,
    StEpfdExams **outArray, int *outCount) __asm__("_EPFD_Limits_Extract_By_Examination@52");

int EPFD_Limits_Extract_By_Examination(int examType, int link, EpfdServiceCode serv,
    double freqAssgn, double freqBandwdth, double opHeight, unsigned dateOfReceipt,
    StEpfdExams **outArray, int *outCount)
{
    static const char *links[] = { "", "DN", "UP", "IS" };
    char service[7];
    sqlite3_stmt *st, *pt;
    double half = freqBandwdth / 2000.0;

    release();
    *outArray = NULL;
    *outCount = 0;
    if (!limitsDb || link < 1 || link > 3) return EPFD_EC_UNKNOWN;
    memcpy(service, serv.service, 6);
    service[6] = 0;

    if (sqlite3_prepare_v2(limitsDb,
            "SELECT exam_id, rr_reference, rule_type, valid_from, valid_to, mask_id, mask_argmt, freq_min, freq_max,"
            " rr_region, rr_service, link_direction, rf_diam, rf_band_wdth, rf_pattern, rf_pattern_rr"
            " FROM rf_epfd_mask WHERE exam_type = ?1 AND link_direction = ?2 AND rr_service = ?3"
            " AND freq_min * 1000 < ?4 + ?5 AND freq_max * 1000 > ?4 - ?5"
            " AND valid_from <= ?6 AND (valid_to = 0 OR valid_to >= ?6) ORDER BY exam_id", -1, &st, NULL) != SQLITE_OK)
        return EPFD_EC_UNKNOWN;
    if (sqlite3_prepare_v2(limitsDb,
            "SELECT epfd, time_percent, adjust_fact, rf_beam_wdth, rf_diam, es_long_min, es_long_max, es_lat_min,"
            " es_lat_max, es_min_gain, es_min_elev, gso_bss_long, gso_max_inclin, ngso_min_alt, ngso_max_alt,"
            " es_G2T_min, es_emi_bdwidth_min FROM rf_epfd_limit WHERE exam_id = ?1"
            " AND (ngso_min_alt = 0 OR ngso_min_alt <= ?2) AND (ngso_max_alt = 0 OR ngso_max_alt >= ?2)"
            " ORDER BY time_percent", -1, &pt, NULL) != SQLITE_OK) {
        sqlite3_finalize(st);
        return EPFD_EC_UNKNOWN;
    }
    sqlite3_bind_int(st, 1, examType);
    sqlite3_bind_text(st, 2, links[link], -1, SQLITE_STATIC);
    sqlite3_bind_text(st, 3, service, -1, SQLITE_STATIC);
    sqlite3_bind_double(st, 4, freqAssgn);
    sqlite3_bind_double(st, 5, half);
    sqlite3_bind_int64(st, 6, dateOfReceipt);

    while (sqlite3_step(st) == SQLITE_ROW) {
        StEpfdExams exam;
        StEpfdExamsInfo *info = &exam.examsInfo;
        memset(&exam, 0, sizeof exam);
        text(info->ref_rr, sizeof info->ref_rr, st, 1);
        text(info->rule_type, sizeof info->rule_type, st, 2);
        info->valid_from = (unsigned)sqlite3_column_int64(st, 3);
        info->valid_to = (unsigned)sqlite3_column_int64(st, 4);
        info->mask_id = (unsigned)sqlite3_column_int64(st, 5);
        info->mask_argmt = (unsigned)sqlite3_column_int64(st, 6);
        info->freq_min = sqlite3_column_double(st, 7);
        info->freq_max = sqlite3_column_double(st, 8);
        text(info->rr_region, sizeof info->rr_region, st, 9);
        text(info->rr_service, sizeof info->rr_service, st, 10);
        text(info->link_direction, sizeof info->link_direction, st, 11);
        info->rf_diam = sqlite3_column_double(st, 12);
        info->rf_band_wdth = sqlite3_column_double(st, 13);
        text(info->rf_pattern, sizeof info->rf_pattern, st, 14);
        text(info->rf_pattern_rr, sizeof info->rf_pattern_rr, st, 15);

        sqlite3_reset(pt);
        sqlite3_bind_int64(pt, 1, sqlite3_column_int64(st, 0));
        sqlite3_bind_double(pt, 2, opHeight);
        while (sqlite3_step(pt) == SQLITE_ROW) {
            double *p;
            int c;
            exam.limits.epfdLimits = realloc(exam.limits.epfdLimits, (exam.limits.array_size + 1) * sizeof(StEpfdLimits));
            p = &exam.limits.epfdLimits[exam.limits.array_size++].epfd;
            for (c = 0; c < 17; c++) p[c] = sqlite3_column_double(pt, c);
        }
        /* An examination with no limit at this operating height does not apply. */
        if (exam.limits.array_size == 0) continue;
        answer = realloc(answer, (answerCount + 1) * sizeof(StEpfdExams));
        answer[answerCount++] = exam;
    }
    sqlite3_finalize(pt);
    sqlite3_finalize(st);
    *outArray = answer;
    *outCount = answerCount;
    return EPFD_OKAY;
}
