/* Stand-in for the device operating system's coredll, with the three calls frmMain makes.
   CeRunAppAtTime records the wake-up request and prints it on standard output instead of
   arming the device's alarm; CeRunAppAtTimeLastRequest gives the last one back. FindWindow
   and SetForegroundWindow work on the desktop's X display (DISPLAY): FindWindow gives the
   top-level window that the window manager lists with that title, SetForegroundWindow asks
   the window manager to activate it, which restores and raises a minimised window. */
#include <stdio.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>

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
    Display *myDisplay = XOpenDisplay(NULL);
    Window myFound = 0, *myWindows = NULL;
    Atom myType;
    int inFormat;
    unsigned long inCount = 0, inAfter;

    if (myDisplay == NULL)
        return NULL;
    if (XGetWindowProperty(myDisplay, DefaultRootWindow(myDisplay), XInternAtom(myDisplay, "_NET_CLIENT_LIST", False),
                           0, 65536, False, XA_WINDOW, &myType, &inFormat, &inCount, &inAfter,
                           (unsigned char **)&myWindows) == Success && myWindows != NULL)
    {
        for (unsigned long inIndex = 0; inIndex < inCount && myFound == 0; inIndex++)
        {
            char *stTitle = NULL;
            if (XFetchName(myDisplay, myWindows[inIndex], &stTitle) && stTitle != NULL)
            {
                if (stWindowName != NULL && strcmp(stTitle, stWindowName) == 0)
                    myFound = myWindows[inIndex];
                XFree(stTitle);
            }
        }
        XFree(myWindows);
    }
    XCloseDisplay(myDisplay);
    return (void *)myFound;
}

int SetForegroundWindow(void *hWnd)
{
    Display *myDisplay;
    XEvent myEvent;

    if (hWnd == NULL || (myDisplay = XOpenDisplay(NULL)) == NULL)
        return 0;
    memset(&myEvent, 0, sizeof myEvent);
    myEvent.xclient.type = ClientMessage;
    myEvent.xclient.window = (Window)hWnd;
    myEvent.xclient.message_type = XInternAtom(myDisplay, "_NET_ACTIVE_WINDOW", False);
    myEvent.xclient.format = 32;
    myEvent.xclient.data.l[0] = 1;
    myEvent.xclient.data.l[1] = CurrentTime;
    XSendEvent(myDisplay, DefaultRootWindow(myDisplay), False,
               SubstructureRedirectMask | SubstructureNotifyMask, &myEvent);
    XCloseDisplay(myDisplay);
    return 1;
}
