/*
 * Stand-in for the gdi32 calls that RubberBand makes; Windows' gdi32 isn't here, and Mono maps
 * gdi32.dll to libgdiplus, which has none of them. ClassLib.dll.config points gdi32.dll at this
 * library. It is not a renderer: it hands out handles for pens, brushes and regions, remembers
 * per device context what is selected and the drawing mode, and the drawing calls succeed
 * without drawing.
 */
#include <stdint.h>
#include <stddef.h>

enum { KIND_PEN = 1, KIND_BRUSH = 2, KIND_REGION = 3, KIND_MASK = 3 };
enum { R2_COPYPEN = 13, MAX_DCS = 64 };

typedef struct DeviceContext
{
    void *hdc;
    intptr_t selected[KIND_MASK + 1];
    int rop2;
} DeviceContext;

static DeviceContext dcs[MAX_DCS];
static intptr_t next_handle = 0;

static intptr_t new_object(int kind)
{
    next_handle += KIND_MASK + 1;
    return next_handle | kind;
}

static DeviceContext *dc_of(void *hdc)
{
    int i;
    for (i = 0; i < MAX_DCS; i++)
        if (dcs[i].hdc == hdc)
            return &dcs[i];
    for (i = 0; i < MAX_DCS; i++)
        if (dcs[i].hdc == NULL)
        {
            dcs[i].hdc = hdc;
            dcs[i].rop2 = R2_COPYPEN;
            return &dcs[i];
        }
    /* More device contexts than slots: the oldest slot is taken over. */
    dcs[0].hdc = hdc;
    dcs[0].selected[KIND_PEN] = dcs[0].selected[KIND_BRUSH] = dcs[0].selected[KIND_REGION] = 0;
    dcs[0].rop2 = R2_COPYPEN;
    return &dcs[0];
}

intptr_t CreatePen(int style, int width, int color) { return new_object(KIND_PEN); }
intptr_t CreateSolidBrush(int color) { return new_object(KIND_BRUSH); }
intptr_t CreateRectRgn(int left, int top, int right, int bottom) { return new_object(KIND_REGION); }
int DeleteObject(intptr_t object) { return object != 0; }

intptr_t SelectObject(void *hdc, intptr_t object)
{
    DeviceContext *dc = dc_of(hdc);
    int kind = (int)(object & KIND_MASK);
    intptr_t previous;
    if (object == 0 || kind == 0)
        return 0;
    previous = dc->selected[kind];
    dc->selected[kind] = object;
    return previous;
}

int SelectClipRgn(void *hdc, intptr_t region)
{
    dc_of(hdc)->selected[KIND_REGION] = region;
    return region == 0 ? 1 /* NULLREGION */ : 2 /* SIMPLEREGION */;
}

int SetROP2(void *hdc, int mode)
{
    DeviceContext *dc = dc_of(hdc);
    int previous = dc->rop2;
    dc->rop2 = mode;
    return previous;
}

int GetROP2(void *hdc) { return dc_of(hdc)->rop2; }

int MoveToEx(void *hdc, int x, int y, void *previous_point) { return 1; }
int LineTo(void *hdc, int x, int y) { return 1; }
int Rectangle(void *hdc, int left, int top, int right, int bottom) { return 1; }
int Ellipse(void *hdc, int left, int top, int right, int bottom) { return 1; }
int Polygon(void *hdc, const int *points, int count) { return count >= 2; }
