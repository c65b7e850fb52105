/*
 * Stand-in for Windows' gdi32.dll CreateDC and DeleteDC, for Mono on X11 only (BitBlt stays with
 * libgdiplus). CreateDC("DISPLAY", ...) opens the X display that DISPLAY names, once, and returns a
 * GDI+ graphics over its root window, which Mono's Graphics.FromHdc and libgdiplus's BitBlt accept
 * as a DC; DeleteDC frees that graphics. Any other driver, or no display, gives NULL.
 */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>

struct GdiplusStartupInput
{
    unsigned int GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
};

int GdiplusStartup(uintptr_t *token, const struct GdiplusStartupInput *input, void *output);
int GdipCreateFromXDrawable_linux(Drawable drawable, Display *display, void **graphics);
int GdipDeleteGraphics(void *graphics);

static Display *display;

void *CreateDC(const char *driver, const char *device, const char *output, const void *initData)
{
    struct GdiplusStartupInput input = { 1, NULL, 0, 0 };
    uintptr_t token;
    void *graphics = NULL;

    if (driver == NULL || strcmp(driver, "DISPLAY") != 0 || (display == NULL && (display = XOpenDisplay(NULL)) == NULL))
    {
        return NULL;
    }

    // GDI+ must be started before a graphics can be made; starting it again later is harmless.
    GdiplusStartup(&token, &input, NULL);
    if (GdipCreateFromXDrawable_linux(DefaultRootWindow(display), display, &graphics) != 0)
    {
        return NULL;
    }
    return graphics;
}

int DeleteDC(void *dc)
{
    return dc != NULL && GdipDeleteGraphics(dc) == 0;
}
