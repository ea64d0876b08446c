/* Stand-in for VLC's live555 module, which Debian's VLC is built without: it only declares
 * the bool option rtsp-tcp that the control passes, so that libvlc_new accepts it. */
#define MODULE_NAME live555
#define MODULE_STRING "live555"
#include <vlc_common.h>
#include <vlc_plugin.h>

vlc_module_begin()
    set_description("live555 stand-in")
    add_bool("rtsp-tcp", false, "RTSP over TCP", NULL, false)
vlc_module_end()
