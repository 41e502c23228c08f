/* Stand-in for the phone's coredll.dll (its dial-up connection API): RasEnumConnections and
 * RasHangUp only. Mono looks for "coredll.dll" as libcoredll.so beside the exe.
 * The active connections are the names in RAS_CONNECTIONS, separated by ';' (none when unset).
 * A connection that RasHangUp dropped is no longer reported in this process. */
#include <stdlib.h>
#include <string.h>

#define RAS_MaxEntryName 20
#define ERROR_BUFFER_TOO_SMALL 603
#define ERROR_INVALID_SIZE 632
#define ERROR_INVALID_HANDLE 6
#define MAX_CONNECTIONS 32

/* RASCONN as Mono marshals Form1's struct (CharSet.Auto is ANSI under Mono). */
typedef struct {
    int dwSize;
    void *hrasconn;
    char szEntryName[RAS_MaxEntryName + 1];
} RASCONN;

/* Every name handed out so far; its handle is its slot + 1. */
static char names[MAX_CONNECTIONS][RAS_MaxEntryName + 1];
static int hungUp[MAX_CONNECTIONS];
static int nameCount = 0;

static int slotOf(const char *name)
{
    int i;
    for (i = 0; i < nameCount; ++i)
        if (strcmp(names[i], name) == 0) return i;
    if (nameCount == MAX_CONNECTIONS) return -1;
    strcpy(names[nameCount], name);
    return nameCount++;
}

/* Fills slots with the connections now up and returns how many there are. */
static int activeConnections(int *slots)
{
    const char *env = getenv("RAS_CONNECTIONS");
    char name[RAS_MaxEntryName + 1];
    int count = 0;
    size_t len;
    int slot;

    while (env != NULL && *env != '\0') {
        len = strcspn(env, ";");
        if (len > 0 && len <= RAS_MaxEntryName) {
            memcpy(name, env, len);
            name[len] = '\0';
            slot = slotOf(name);
            if (slot >= 0 && !hungUp[slot]) slots[count++] = slot;
        }
        env += len;
        if (*env == ';') ++env;
    }
    return count;
}

unsigned int RasEnumConnections(RASCONN *rasconn, int *cb, int *connections)
{
    int slots[MAX_CONNECTIONS];
    int count, needed, i;

    if (rasconn == NULL || rasconn[0].dwSize != (int)sizeof(RASCONN)) return ERROR_INVALID_SIZE;
    count = activeConnections(slots);
    needed = count * (int)sizeof(RASCONN);
    if (*cb < needed) {
        *cb = needed;
        return ERROR_BUFFER_TOO_SMALL;
    }
    for (i = 0; i < count; ++i) {
        rasconn[i].dwSize = sizeof(RASCONN);
        rasconn[i].hrasconn = (void *)(size_t)(slots[i] + 1);
        strcpy(rasconn[i].szEntryName, names[slots[i]]);
    }
    *cb = needed;
    *connections = count;
    return 0;
}

unsigned int RasHangUp(void *hrasconn)
{
    size_t handle = (size_t)hrasconn;

    if (handle < 1 || handle > (size_t)nameCount) return ERROR_INVALID_HANDLE;
    hungUp[handle - 1] = 1;
    return 0;
}
