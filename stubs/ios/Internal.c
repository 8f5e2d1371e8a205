/* Stand-in for the iPhone app's native plug-in ("__Internal"), which is not available here: the
 * functions that ConfAndroid imports. Device IDs and the ad service's switch URL come from the
 * settings GAME_DEVID, GAME_UUID and GAME_OFFERS_URL; alerts, music, ads and the offers wall are
 * printed; an in-app purchase is never paid. Built as lib__Internal.so. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*SendMessageCallback)(const char *strObject, const char *strMethod, const char *strMessage);

static SendMessageCallback s_SendMessage = NULL;

/* The engine stand-in hands in its UnitySendMessage. */
void UnitySetSendMessage(SendMessageCallback callback)
{
    s_SendMessage = callback;
}

static void Say(const char *strFormat, const char *strValue)
{
    printf(strFormat, strValue);
    putchar('\n');
    fflush(stdout);
}

/* Strings handed back are malloc'd: the caller frees them. */
static char *Setting(const char *strName)
{
    const char *strValue = getenv(strName);
    return strdup(strValue ? strValue : "");
}

void _SetAdVisible(const char *strDeviceType) { Say("[native] ad banner shown (%s)", strDeviceType); }
void _SetAdInvisible(void) { Say("[native] ad banner hidden%s", ""); }
void _SetAdPos(int l, int t) { printf("[native] ad banner at %d,%d\n", l, t); fflush(stdout); }

char *_GetDevID(void) { return Setting("GAME_DEVID"); }
char *_GetUuid(void) { return Setting("GAME_UUID"); }

void _InitMusic(const char *strURL) { Say("[native] music %s", strURL); }
void _PlayMusic(void) { Say("[native] music plays%s", ""); }
void _PauseMusic(void) { Say("[native] music paused%s", ""); }
void _StopMusic(void) { Say("[native] music stopped%s", ""); }
void _RestartMusic(void) { Say("[native] music restarted%s", ""); }

void _ShowInfo(const char *strTitle, const char *strInfo, const char *strButton)
{
    printf("[native] alert %s: %s [%s]\n", strTitle, strInfo, strButton);
    fflush(stdout);
}

char *_GetAdsOffersSwicthURL(void) { return Setting("GAME_OFFERS_URL"); }

/* The offers wall opens and awards nothing. */
void _ShowAdsOffers(void) { Say("[native] offers wall opened%s", ""); }

/* No store here: the purchase fails, answered to Buy's InAppResult a frame later. */
void _InAppPurchaseWithProductIdentifier(const char *strProduct)
{
    Say("[native] in-app purchase %s: not paid", strProduct);
    if (s_SendMessage)
    {
        s_SendMessage("Buy(Clone)", "InAppResult", "FailedTransaction");
    }
}
