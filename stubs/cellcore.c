/* Stand-in for the device's SIM manager (cellcore.dll), with the three calls frmMain makes.
   The simulated SIM's PIN is the environment variable SIM_PIN; while SIM_INIT_FAILS is set,
   SimInitialize fails. SimUnlockPhone prints its result on standard output;
   SimUnlockPhoneLastResult gives the last one back. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SIM_E_WRONG_PIN ((intptr_t)0x80004005)
#define SIM_E_INIT_FAILED ((intptr_t)0x80004001)

static int mySim;
static char myLastResult[64];

intptr_t SimInitialize(intptr_t dwFlags, void *lpfnCallBack, intptr_t dwParam, void **lphSim)
{
    if (getenv("SIM_INIT_FAILS") != NULL)
        return SIM_E_INIT_FAILED;
    *lphSim = &mySim;
    return 0;
}

intptr_t SimDeinitialize(void *hSim)
{
    return 0;
}

intptr_t SimUnlockPhone(void *hSim, const char *stPassword, const char *stNewPin)
{
    const char *stSimPin = getenv("SIM_PIN");
    int bUnlocked = stSimPin != NULL && stPassword != NULL && strcmp(stPassword, stSimPin) == 0;

    snprintf(myLastResult, sizeof myLastResult, "SimUnlockPhone: %s", bUnlocked ? "unlocked" : "wrong PIN");
    printf("%s\n", myLastResult);
    fflush(stdout);
    return bUnlocked ? 0 : SIM_E_WRONG_PIN;
}

const char *SimUnlockPhoneLastResult(void)
{
    return myLastResult;
}
