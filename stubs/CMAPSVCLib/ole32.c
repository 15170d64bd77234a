/* Stand-in for the C-MAP service's COM server, built to libole32.so. Mono creates a [ComImport]
 * class by calling CoCreateInstance from "ole32.dll"; this one hands back a single configuration
 * object. No licence server runs here, so none is alive and no licence is available. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define S_OK 0
#define E_FAIL ((int32_t)0x80004005)
#define E_INVALIDARG ((int32_t)0x80070057)
#define VT_I4 3
#define VT_BSTR 8
#define VT_BOOL 11
/* Where the service keeps the selected server between runs, as UTF-16 text. */
#define SERVER_FILE "cmapsvc-server.dat"

/* The CMAPSVC_CFG_PROPERTIES values this object answers. */
enum
{
    HOST_NAME = 0,
    SELECT_SERVER_HOST = 2,
    IS_SERVER_ALIVE = 5,
    LICENSES_NUMBER_AVAILABLE = 6,
    LICENSES_NUMBER_TOTAL = 7
};

typedef struct
{
    uint16_t vt, reserved[3];
    union
    {
        int32_t i4;
        int16_t boolean;
        uint16_t *bstr;
        void *record[2];
    } value;
} VARIANT;

typedef struct Config Config;

typedef struct
{
    int32_t (*QueryInterface)(Config *self, const void *iid, void **object);
    uint32_t (*AddRef)(Config *self);
    uint32_t (*Release)(Config *self);
    int32_t (*get_PropertyRemote)(Config *self, int32_t property, VARIANT *value);
    int32_t (*set_Property)(Config *self, int32_t property, VARIANT value);
} ConfigVtbl;

struct Config
{
    const ConfigVtbl *vtbl;
};

/* A BSTR as Mono off Windows makes and frees it: a malloc'd block with the byte length, the
 * UTF-16 text and a 0, handed over as the pointer past the length. */
static uint16_t *MakeBstr(const uint16_t *text, uint32_t bytes)
{
    char *block = malloc(4 + bytes + 2);
    memcpy(block, &bytes, 4);
    memcpy(block + 4, text, bytes);
    memset(block + 4 + bytes, 0, 2);
    return (uint16_t *)(block + 4);
}

static int32_t QueryInterface(Config *self, const void *iid, void **object)
{
    *object = self;
    return S_OK;
}

static uint32_t AddRef(Config *self)
{
    return 1;
}

static uint32_t Release(Config *self)
{
    return 1;
}

static int32_t GetPropertyRemote(Config *self, int32_t property, VARIANT *value)
{
    uint16_t text[256];
    uint32_t bytes = 0;
    switch (property)
    {
    case HOST_NAME:
    {
        char name[256] = "";
        gethostname(name, sizeof name - 1);
        for (; name[bytes / 2]; bytes += 2)
        {
            text[bytes / 2] = (unsigned char)name[bytes / 2];
        }
        break;
    }
    case SELECT_SERVER_HOST:
    {
        FILE *file = fopen(SERVER_FILE, "rb");
        if (file)
        {
            bytes = fread(text, 1, sizeof text, file) & ~1u;
            fclose(file);
        }
        break;
    }
    case IS_SERVER_ALIVE:
        value->vt = VT_BOOL;
        value->value.boolean = 0;
        return S_OK;
    case LICENSES_NUMBER_AVAILABLE:
    case LICENSES_NUMBER_TOTAL:
        value->vt = VT_I4;
        value->value.i4 = 0;
        return S_OK;
    default:
        return E_INVALIDARG;
    }
    value->vt = VT_BSTR;
    value->value.bstr = MakeBstr(text, bytes);
    return S_OK;
}

static int32_t SetProperty(Config *self, int32_t property, VARIANT value)
{
    if (property != SELECT_SERVER_HOST || value.vt != VT_BSTR)
    {
        return E_INVALIDARG;
    }
    uint32_t bytes = value.value.bstr ? ((uint32_t *)value.value.bstr)[-1] : 0;
    FILE *file = fopen(SERVER_FILE, "wb");
    if (!file)
    {
        return E_FAIL;
    }
    fwrite(value.value.bstr, 1, bytes, file);
    fclose(file);
    return S_OK;
}

static const ConfigVtbl configVtbl = { QueryInterface, AddRef, Release, GetPropertyRemote, SetProperty };
static Config config = { &configVtbl };

int32_t CoCreateInstance(const void *clsid, void *outer, uint32_t context, const void *iid, void **object)
{
    *object = &config;
    return S_OK;
}
