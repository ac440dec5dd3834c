/* Stand-in for the device operating system's coredll, with the three calls frmMain makes.
   CeRunAppAtTime records the wake-up request and prints it on standard output instead of
   arming the device's alarm; CeRunAppAtTimeLastRequest gives the last one back. The desktop
   has no device windows: FindWindow finds none and SetForegroundWindow does nothing. */
#include <stdio.h>

typedef struct
{
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

static char myLastRequest[1024];

int CeRunAppAtTime(const char *stAppName, const SYSTEMTIME *stTime)
{
    snprintf(myLastRequest, sizeof myLastRequest, "%s at %04u-%02u-%02u %02u:%02u", stAppName,
             stTime->wYear, stTime->wMonth, stTime->wDay, stTime->wHour, stTime->wMinute);
    printf("CeRunAppAtTime: %s\n", myLastRequest);
    fflush(stdout);
    return 1;
}

const char *CeRunAppAtTimeLastRequest(void)
{
    return myLastRequest;
}

void *FindWindow(const char *stClassName, const char *stWindowName)
{
    return NULL;
}

int SetForegroundWindow(void *hWnd)
{
    return 0;
}
