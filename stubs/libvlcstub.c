/* Stand-in for the calls of the patched libVLC this control was written against that Debian's
 * libVLC 3 lacks: recording on demand, and a player that takes its instance's --sout.
 * The real libVLC does the work; in libVLC 3 a media player is a VLC object. */
#include <stdio.h>
#include <stdlib.h>
#include <vlc/vlc.h>
#include <vlc_common.h>
#include <vlc_variables.h>

#define RECORDER "stub-recorder"

libvlc_media_player_t *libvlc_media_player_new_with_sout(libvlc_instance_t *instance)
{
    libvlc_media_player_t *player = libvlc_media_player_new(instance);
    if (player != NULL)
    {
        vlc_object_t *obj = (vlc_object_t *)player;
        char *sout = var_InheritString(obj->obj.parent, "sout");
        if (sout != NULL)
            var_SetString(obj, "sout", sout);
        free(sout);
    }
    return player;
}

/* The recorder starts paused, so that nothing is read before it seeks to start-time. */
static void resume(const libvlc_event_t *event, void *recorder)
{
    libvlc_media_player_set_pause(recorder, 0);
}

/* A second player copies the media to a TS file from the player's time on, paced by a display. */
int libvlc_video_record_start(libvlc_media_player_t *player, const char *path)
{
    vlc_object_t *obj = (vlc_object_t *)player;
    if (!libvlc_media_player_is_playing(player) || var_Type(obj, RECORDER) != 0)
        return -1;
    char sout[4096], start[64];
    snprintf(sout, sizeof(sout), ":sout=#duplicate{dst=display{noaudio,novideo},dst=std{access=file,mux=ts,dst=%s}}", path);
    snprintf(start, sizeof(start), ":start-time=%f", libvlc_media_player_get_time(player) / 1000.0);
    const char *options[] = { sout, start, ":start-paused", ":input-fast-seek", ":file-caching=0", ":sout-mux-caching=0" };
    libvlc_media_t *media = libvlc_media_player_get_media(player);
    libvlc_media_t *copy = libvlc_media_duplicate(media);
    libvlc_media_release(media);
    for (size_t i = 0; i < sizeof(options) / sizeof(options[0]); i++)
        libvlc_media_add_option(copy, options[i]);
    libvlc_media_player_t *recorder = libvlc_media_player_new_from_media(copy);
    libvlc_media_release(copy);
    libvlc_event_attach(libvlc_media_player_event_manager(recorder), libvlc_MediaPlayerPaused, resume, recorder);
    var_Create(obj, RECORDER, VLC_VAR_ADDRESS);
    var_SetAddress(obj, RECORDER, recorder);
    return libvlc_media_player_play(recorder);
}

int libvlc_video_record_stop(libvlc_media_player_t *player)
{
    vlc_object_t *obj = (vlc_object_t *)player;
    if (var_Type(obj, RECORDER) == 0)
        return -1;
    libvlc_media_player_t *recorder = var_GetAddress(obj, RECORDER);
    var_Destroy(obj, RECORDER);
    libvlc_media_player_stop(recorder);
    libvlc_media_player_release(recorder);
    return 0;
}
