/*
 * Declares the native libVLC entry points the player uses, all as cdecl imports from the "libvlc"
 * library. Each libVLC object is an IntPtr handle: an instance from libvlc_new, media created from
 * a path or location, and a media player, with a matching release call for each. Two small
 * wrappers make the raw signatures easier to call: one takes the argument count from the array,
 * and one copies the returned version text into a managed string.
 */
using System;
using System.Runtime.InteropServices;
using static System.Runtime.InteropServices.CallingConvention;

namespace MyCSharpActiveX
{
    // The libVLC functions that VlcPlayer calls.
    internal static class LibVlcAPI
    {
        /// <summary>
        /// Resolved by the platform's native library search when the first import is called; if no
        /// libvlc library is found, that call throws DllNotFoundException.
        /// </summary>
        private const string Lib = "libvlc";

        [DllImport(Lib, CallingConvention = Cdecl)]
        private static extern IntPtr libvlc_new(int argc, string[] argv);

        /// <summary>
        /// The argument count always matches the array, so callers can't pass a count that
        /// disagrees with argv; a null array throws before any native call.
        /// </summary>
        public static IntPtr libvlc_new(string[] args)
        {
            return libvlc_new(args.Length, args);
        }

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_release(IntPtr instance);

        // libVLC owns the version string, so it is copied and never freed here.
        [DllImport(Lib, CallingConvention = Cdecl, EntryPoint = "libvlc_get_version")]
        private static extern IntPtr get_version();

        /// <summary>
        /// Copies the native text into a managed string as ANSI, stopping at its terminating zero.
        /// </summary>
        public static string libvlc_get_version()
        {
            return Marshal.PtrToStringAnsi(get_version());
        }

        /// <summary>
        /// Returns IntPtr.Zero when libVLC can't create the media; string arguments are marshalled
        /// as ANSI by default.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern IntPtr libvlc_media_new_path(IntPtr instance, string path);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern IntPtr libvlc_media_new_location(IntPtr instance, string location);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_add_option(IntPtr media, string option);

        /// <summary>
        /// Reads the media's information synchronously, so the duration is known before
        /// libvlc_media_get_duration is called.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_parse(IntPtr media);

        /// <summary>
        /// Duration in milliseconds, as a 64-bit value.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern long libvlc_media_get_duration(IntPtr media);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_release(IntPtr media);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern IntPtr libvlc_media_player_new(IntPtr instance);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_release(IntPtr player);

        /// <summary>
        /// The player keeps its own reference to the media, so the caller can release its handle
        /// afterwards.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_set_media(IntPtr player, IntPtr media);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_media_player_play(IntPtr player);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_pause(IntPtr player);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_stop(IntPtr player);

        /// <summary>
        /// The drawable is passed as a 32-bit int here.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_set_hwnd(IntPtr player, int drawable);

        /// <summary>
        /// Playback position in milliseconds; libvlc_media_player_set_time takes the same unit.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern long libvlc_media_player_get_time(IntPtr player);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_media_player_set_time(IntPtr player, long time);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_audio_get_volume(IntPtr player);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_audio_set_volume(IntPtr player, int volume);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_toggle_fullscreen(IntPtr player);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern void libvlc_set_fullscreen(IntPtr player, int fullscreen);

        /// <summary>
        /// num selects the video output; zero width and height keep the source size, and 0 is
        /// returned on success.
        /// </summary>
        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_video_take_snapshot(IntPtr player, uint num, string path, uint width, uint height);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_video_record_start(IntPtr player, string path);

        [DllImport(Lib, CallingConvention = Cdecl)]
        public static extern int libvlc_video_record_stop(IntPtr player);
    }
}
